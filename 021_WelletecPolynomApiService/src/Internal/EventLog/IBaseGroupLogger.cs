namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    /// <summary>
    /// Логгер действий над группами каталога.
    /// </summary>
    public interface IBaseGroupLogger
    {
        void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction,
            TCatalogNode catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
            where TCatalogNode : IBaseGroup;

        void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(
            Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, TValue oldValue,
            TValue newValue) where TCatalogNode : IBaseGroup;

        void LogDeleting(Action deletingAction, IBaseGroup baseGroup);

        void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName,
            string newParentName) where TCatalogNode : IBaseGroup;

        TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, IReference reference)
            where TCatalogNode : IBaseGroup;

        IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup);

        IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> func, IMultiGroup multiGroup,
            IGroupPropertyOwner groupPropertyOwner);

        void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup,
            IGroupPropertyOwner groupPropertyOwner);

        void LogRecursivePropertiesEvaluating(Action action, IBaseGroup baseGroup);
    }
}
