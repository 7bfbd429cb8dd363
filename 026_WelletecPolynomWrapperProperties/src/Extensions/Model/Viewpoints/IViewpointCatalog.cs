using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Интерфейс каталога точек зрения.
/// </summary>
public interface IViewpointCatalog
    : IConceptAppointer, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject
    , IFormulaAppointer
    , IOwnerScope
    , IPropertyOwnerScope
    , ICatalogWithSecurity
    , IStructureItemWithSecurity
    , IBaseCatalog
    , IStructureItemWithTableSettings
    , IAbleToHaveClassId
    , IViewpointGroupOwner
    , IAbleToHaveChangeableName
    , IStructureItem
{
    /// <summary>
    /// Получает данные указанного каталога точек зрения.
    /// </summary>
    IViewpointCatalogData Data { get; }

    /// <summary>
    /// Получает или задает справочник, в котором создан каталог точек зрения.
    /// </summary>
    IReference Reference { get; set; }

    /// <summary>
    /// Получает корневые группы.
    /// </summary>
    IModelCollection<IViewpointGroup> RootGroups { get; }

    #region Методы
    /// <summary>
    /// Создать группу точки зрения.
    /// </summary>
    /// <param name="name">Наименование группы.</param>
    /// <returns>Группа точки зрения.</returns>
    IViewpointGroup CreateViewpointCatalogNode(string name);

    /// <summary>
    /// Создать группу точки зрения.
    /// </summary>
    /// <param name="id">Идентификатор группы.</param>
    /// <param name="name">Наименование группы.</param>
    /// <returns>Группа точки зрения.</returns>
    IViewpointGroup CreateViewpointCatalogNode(System.Guid id, string name);
    #endregion
}
