using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Владелец групп точек зрения.
/// </summary>
public interface IViewpointGroupOwner : IBaseGroupOwner
{
    /// <summary>
    /// Получает группы точек зрения.
    /// </summary>
    IModelCollection<IViewpointGroup> ViewpointGroups { get; }
}
