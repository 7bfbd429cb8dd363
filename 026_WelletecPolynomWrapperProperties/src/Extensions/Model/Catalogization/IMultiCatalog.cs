using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Каталог мультисвойств
    /// </summary>
    public interface IMultiCatalog : IBaseCatalog, IAbleToHaveChangeableName, ICatalogWithSecurity, IStructureItemWithTableSettings, IAbleToHaveClassId, IInNeedToCompleteCreate, IDeleteableWithPreparing, ILocateableApiObject, IReferenceEntry, IOwnerScope, IPropertyOwnerScope, IStructureItem, IFormulaAppointer, IConceptAppointer
    {
        /// <summary>
        /// Данные
        /// </summary>
        IMultiCatalogData Data { get; }

        /// <summary>
        /// Стандартный справочник.
        /// </summary>
        IReference Reference { get; set; }

        /// <summary>
        /// Коллекция отфильтрованных групп.
        /// </summary>
        IModelCollection<IMultiGroup> FilteredGroups { get; }

        /// <summary>
        /// Метод, для создания и получения списка фильтрованный групп.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IMultiGroup> GetFilteredGroups();
    }

}
