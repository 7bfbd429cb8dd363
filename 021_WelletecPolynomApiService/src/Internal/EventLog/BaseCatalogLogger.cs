namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    /// <summary>
    /// Базовый класс для логгера <see cref="IBaseCatalog"/>.
    /// </summary>
    public abstract class BaseCatalogLogger : IBaseCatalogLogger
    {
        /// <inheritdoc />
        public abstract void LogPropertyEditing<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction,
            TCatalog catalog, string displayPropertyName, T oldValue, T newValue) where TCatalog : IBaseCatalog;

        /// <inheritdoc />
        public abstract void LogPropertyEditingWithoutValues<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction, TCatalog catalog,
            string displayPropertyName, T oldValue, T newValue) where TCatalog : IBaseCatalog;

        /// <inheritdoc />
        public abstract void LogAddAppointedConcept<TCatalog>(Action action, TCatalog catalog, IConcept concept, IReference reference)
            where TCatalog : IBaseCatalog;

        /// <inheritdoc />
        public abstract bool LogRemoveAppointedConcept<TCatalog>(Func<bool> func, TCatalog catalog, IConcept concept, IReference reference)
            where TCatalog : IBaseCatalog;
    }
}
