/*
 * Declares the model-object factory for the viewpoint package, with one method per kind that turns
 * a data record into its model interface.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints
{
    /// <summary>
    /// Фабрика для создания объектов модели пакета точек зрения.
    /// </summary>
    public interface IViewpointPackageFactory : IModelObjectsFactory
    {
        IViewpointCatalog CreateViewpointCatalog(IViewpointCatalogData data);

        /// <summary>
        /// Takes group data and returns an IViewpointGroup.
        /// </summary>
        IViewpointGroup CreateViewpointCatalogNode(IViewpointGroupData data);

        IViewpoint CreateViewpoint(IViewpointData data);

        IViewpointItem CreateViewpointItem(IViewpointItemData data);
    }
}
