namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    /// <summary>
    /// Базовый класс для логгера <see cref="IBaseGroup"/>.
    /// </summary>
    public abstract class BaseGroupLogger : IBaseGroupLogger
    {
        /// <inheritdoc />
        public abstract void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
            TCatalogNode catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
            where TCatalogNode : IBaseGroup;

        /// <inheritdoc />
        public abstract void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(
            Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, TValue oldValue,
            TValue newValue) where TCatalogNode : IBaseGroup;

        /// <inheritdoc />
        public abstract void LogDeleting(Action deletingAction, IBaseGroup baseGroup);

        /// <inheritdoc />
        public abstract void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName,
            string newParentName) where TCatalogNode : IBaseGroup;

        /// <inheritdoc />
        public abstract TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference)
            where TCatalogNode : IBaseGroup;

        /// <inheritdoc />
        public abstract IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup);

        /// <inheritdoc />
        public abstract IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup,
            IGroupPropertyOwner groupPropertyOwner);

        /// <inheritdoc />
        public abstract void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup,
            IGroupPropertyOwner groupPropertyOwner);

        /// <inheritdoc />
        public abstract void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup);
    }
}
