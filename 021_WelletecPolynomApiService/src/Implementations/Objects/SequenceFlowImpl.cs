/*
 * Wraps a sequence flow for the service layer. It hands the SequenceFlow descriptor and the
 * wrapped instance to BusinessProcessItemImpl and keeps a typed reference to that instance.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class SequenceFlowImpl : BusinessProcessItemImpl, ISequenceFlowImpl
{
    internal SequenceFlowImpl(ObjectManager objectManager, ISequenceFlow fullMdmSequenceFlow)
        : base(objectManager, Metadata.Meta.Meta.SequenceFlow, fullMdmSequenceFlow)
    {
        SequenceFlow = fullMdmSequenceFlow;
    }

    public ISequenceFlow SequenceFlow { get; }

    /// <summary>
    /// Defines no writable properties of its own, so any index the base rejects returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value)) return true;

        return false;
    }
}
