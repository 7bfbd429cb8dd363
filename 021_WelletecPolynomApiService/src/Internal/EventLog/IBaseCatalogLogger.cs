namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    /// <summary>
    /// Логгер действий над каталогами.
    /// </summary>
    public interface IBaseCatalogLogger
    {
        void LogPropertyEditing<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction,
            TCatalog catalog, string displayPropertyName, T oldValue, T newValue) where TCatalog : IBaseCatalog;

        void LogPropertyEditingWithoutValues<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction, TCatalog catalog,
            string displayPropertyName, T oldValue, T newValue) where TCatalog : IBaseCatalog;

        void LogAddAppointedConcept<TCatalog>(Action action, TCatalog catalog, IConcept concept, IReference reference)
            where TCatalog : IBaseCatalog;

        bool LogRemoveAppointedConcept<TCatalog>(Func<bool> func, TCatalog catalog, IConcept concept, IReference reference)
            where TCatalog : IBaseCatalog;
    }
}
