/*
 * Serves an overlapped appointed concept to the API layer through byte indexes matched against the
 * Meta.OverlappedAppointedConcept descriptors. Each override defers to ModelObjectImpl first and
 * handles the index only when the base declines it. IsDisabled is the only member that can be both
 * read and written. The two concept references are read-only and are returned as API object data
 * rather than as model objects. Property change notifications are relayed as queued events for the
 * same three members.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class OverlappedAppointedConceptImpl : ModelObjectImpl, IOverlappedAppointedConceptImpl
{
    internal OverlappedAppointedConceptImpl(ObjectManager objectManager, Welletec.Polynom.Api.IOverlappedAppointedConcept fullMdmOverlappedAppointedConcept)
        : base(objectManager, Meta.OverlappedAppointedConcept, fullMdmOverlappedAppointedConcept, true)
    {
        OverlappedAppointedConcept = fullMdmOverlappedAppointedConcept;
    }
    
    public Welletec.Polynom.Api.IOverlappedAppointedConcept OverlappedAppointedConcept { get; }

    /// <summary>
    /// Adds no operations of its own, so the outcome is exactly the base result.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        
        
        
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.OverlappedAppointedConcept.IsDisabled.Match(index))
        {
            value = OverlappedAppointedConcept.IsDisabled;
            return true;
        }
        if (Meta.OverlappedAppointedConcept.ConceptAppointer.Match(index))
        {
            // References are passed through ObjectManager.GetApiObjectData, so callers get API
            // object data instead of the wrapped model object.
            value = ObjectManager.GetApiObjectData(OverlappedAppointedConcept.ConceptAppointer);
            return true;
        }
        if (Meta.OverlappedAppointedConcept.AppointedConcept.Match(index))
        {
            value = ObjectManager.GetApiObjectData(OverlappedAppointedConcept.AppointedConcept);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only IsDisabled is writable here. The two references fall through to false unless the base
    /// accepts the index.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.OverlappedAppointedConcept.IsDisabled.Match(index))
        {
            // The cast throws if value is not a bool, and a null value fails to unbox. The
            // property is assigned only when the new value differs, so writing the current value
            // leaves the object untouched but still reports success.
            if (OverlappedAppointedConcept.IsDisabled != (bool)value)
                OverlappedAppointedConcept.IsDisabled = (bool)value;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Each of the three member names queues its own descriptor. Any other name is ignored here
        // after the base has processed it.
        switch (propertyName)
        {
            case nameof (Welletec.Polynom.Api.IOverlappedAppointedConcept.IsDisabled):
                EnqueuePropertyEvent(Meta.OverlappedAppointedConcept.IsDisabled);
                break;
            case nameof (Welletec.Polynom.Api.IOverlappedAppointedConcept.ConceptAppointer):
                EnqueuePropertyEvent(Meta.OverlappedAppointedConcept.ConceptAppointer);
                break;
            case nameof (Welletec.Polynom.Api.IOverlappedAppointedConcept.AppointedConcept):
                EnqueuePropertyEvent(Meta.OverlappedAppointedConcept.AppointedConcept);
                break;
        }
    }
}
