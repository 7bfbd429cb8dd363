/*
 * Narrows the viewpoint factory table to 3D by redeclaring Data with the 3D data type, which hides
 * the base member.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Видовая фабрика 3D.
    /// 
    public interface IViewpoint3dFactoryTable : IViewpointFactoryTable
    {
        IViewpoint3dFactoryTableData Data { get; }
    }
}
