/*
 * Wraps a full-MDM 3D viewpoint factory table for the API layer. All behaviour comes from the
 * viewpoint-factory-table base, and this class only supplies the 3D metadata and keeps the typed
 * wrapper.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class Viewpoint3dFactoryTableImpl : ViewpointFactoryTableImpl, IViewpoint3dFactoryTableImpl
{
    /// <summary>
    /// Конструктор для объекта архитектурной модели.
    /// </summary>
    internal Viewpoint3dFactoryTableImpl(ObjectManager objectManager, IViewpoint3dFactoryTable fullMdmViewpoint3dFactoryTable)
        : base(objectManager, Meta.Viewpoint3dFactoryTable, fullMdmViewpoint3dFactoryTable)
    {
        // Typed reference to the same object passed to the base.
        Viewpoint3dFactoryTable = fullMdmViewpoint3dFactoryTable;
    }
    
    public IViewpoint3dFactoryTable Viewpoint3dFactoryTable { get; }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object? value)
    {
        // Writes are handled only by the base, so the result is whether the base accepted the
        // index.
        if (base.SetValue(index, value))
        {
            return true;
        }
        
        return false;
    }
}
