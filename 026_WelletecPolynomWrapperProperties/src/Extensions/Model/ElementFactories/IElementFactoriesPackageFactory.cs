/*
 * Creates each object of the element-factories package from its data object, one create method per
 * type, and is disposable.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// 
    /// Фабрика объектов пакета "ElementFactories".
    /// 
    public interface IElementFactoriesPackageFactory : IModelObjectsFactory, IDisposable
    {
        IElementFactory CreateElementFactory(IElementFactoryData data);

        IElementFactoryTable CreateElementFactoryTable(IElementFactoryTableData data);

        IViewpointTableDefinition CreateViewpointTableDefinition(IViewpointTableDefinitionData data);

        IElementFactoryTableRow CreateElementFactoryTableRow(IElementFactoryTableRowData data);

        /// <summary>
        /// The 2D and 3D creators both return the shared IViewpointFactoryTable type and differ
        /// only in the data interface they accept.
        /// </summary>
        IViewpointFactoryTable CreateViewpoint2dFactoryTable(IViewpoint2dFactoryTableData data);

        IViewpointFactoryTable CreateViewpoint3dFactoryTable(IViewpoint3dFactoryTableData data);

        IViewpointFactoryTableRow CreateViewpointFactoryTableRow(IViewpointFactoryTableRowData data);
    }
}
