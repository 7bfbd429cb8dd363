/*
 * Narrows the viewpoint factory table to 2D by redeclaring Data with the 2D data type, which hides
 * the base member.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Видовая фабрика 2D.
    /// 
    public interface IViewpoint2dFactoryTable : IViewpointFactoryTable
    {
        IViewpoint2dFactoryTableData Data { get; }
    }
}
