/*
 * Wraps a full-MDM 2D viewpoint factory table for the API layer. All behaviour comes from the
 * viewpoint-factory-table base, and this class only supplies the 2D metadata and keeps the typed
 * wrapper.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class Viewpoint2dFactoryTableImpl : ViewpointFactoryTableImpl, IViewpoint2dFactoryTableImpl
{
    /// <summary>
    /// Конструктор для объекта архитектурной модели.
    /// </summary>
    internal Viewpoint2dFactoryTableImpl(ObjectManager objectManager, IViewpoint2dFactoryTable fullMdmViewpoint2dFactoryTable)
        : base(objectManager, Meta.Viewpoint2dFactoryTable, fullMdmViewpoint2dFactoryTable)
    {
        // Typed reference to the same object passed to the base.
        Viewpoint2dFactoryTable = fullMdmViewpoint2dFactoryTable;
    }
    
    public IViewpoint2dFactoryTable Viewpoint2dFactoryTable { get; }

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
