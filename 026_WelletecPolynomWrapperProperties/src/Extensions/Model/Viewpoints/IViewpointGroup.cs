using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Интерфейс группы точки зрения.
/// </summary>
public interface IViewpointGroup
    : IConceptAppointer, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject
    , IFormulaAppointer
    , IOwnerScope
    , IPropertyOwnerScope
    , IGroupWithSecurity
    , IBaseGroup
    , IStructureItemWithTableSettings
    , IAbleToHaveClassId
    , IViewpointGroupOwner
    , IAbleToHaveIcon
    , IStructureItem
{
    /// <summary>
    /// Получает данные указанной группы точки зрения.
    /// </summary>
    IViewpointGroupData Data { get; }

    /// <summary>
    /// Получает или задает каталог точек зрения, в котором создана группа точек зрения.
    /// </summary>
    IViewpointCatalog ParentCatalog { get; set; }

    /// <summary>
    /// Получает или задает группу точек зрения, в которой создана группа точек зрения.
    /// </summary>
    IViewpointGroup ParentGroup { get; set; }

    /// <summary>
    /// Получает дочерние группы точки зрения.
    /// </summary>
    IModelCollection<IViewpointGroup> ChildGroups { get; }

    /// <summary>
    /// Получает дочерних точки зрения.
    /// </summary>
    IModelCollection<IViewpoint> Viewpoints { get; }

    #region Методы
    /// <summary>
    /// Инициализация начальных полей.
    /// </summary>
    /// <param name="name">Наименование группы точек зрения.</param>
    void Init(string name);

    /// <summary>
    /// Создать дочернюю группу точки зрения.
    /// </summary>
    /// <param name="name">Наименование группы.</param>
    /// <returns>Дочерняя группа точки зрения.</returns>
    IViewpointGroup CreateViewpointCatalogNode(string name);

    /// <summary>
    /// Создать дочернюю группу точки зрения.
    /// </summary>
    /// <param name="id">Идентификатор группы.</param>
    /// <param name="name">Наименование группы.</param>
    /// <returns>Дочерняя группа точки зрения.</returns>
    IViewpointGroup CreateViewpointCatalogNode(System.Guid id, string name);

    /// <summary>
    /// Создать точку зрения.
    /// </summary>
    /// <param name="id">Идентификатор точки зрения.</param>
    /// <param name="name">Наименование точки зрения.</param>
    /// <param name="protection">Указывает защиту точки зрения.</param>
    /// <returns>Новая точка зрения.</returns>
    IViewpoint CreateViewpoint(System.Guid id, string name, byte protection);

    /// <summary>
    /// Создать точку зрения.
    /// </summary>
    /// <param name="name">Наименование точки зрения.</param>
    /// <param name="protection">Указывает защиту точки зрения.</param>
    /// <returns>Новая точка зрения.</returns>
    IViewpoint CreateViewpoint(string name, byte protection);

    /// <summary>
    /// Places an existing viewpoint into this group, unlike CreateViewpoint, which builds a new
    /// one. It is the group-side counterpart of IViewpoint.MoveTo and of setting
    /// IViewpoint.OwnerGroup. Any change to how a viewpoint joins a group has to keep these paths
    /// consistent, so that Viewpoints and OwnerGroup agree.
    /// </summary>
    void InsertViewpoint(IViewpoint viewpoint);
    #endregion
}
