using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Link record between one viewpoint and one classified element. A viewpoint exposes these through
/// ViewpointItemData and manages them with the RoleClassificationItem methods.
/// </summary>
public interface IViewpointItem : IModelObject
{
    /// <summary>
    /// Получает данные элемента стандарта.
    /// </summary>
    IViewpointItemData Data { get; }

    /// <summary>
    /// Получает или задает элемент классификации.
    /// </summary>
    IElement Element { get; set; }

    /// <summary>
    /// Получает или задает точку зрения.
    /// </summary>
    IViewpoint Viewpoint { get; set; }
}
