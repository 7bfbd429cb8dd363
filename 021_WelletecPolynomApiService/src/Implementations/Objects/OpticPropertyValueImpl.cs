/*
 * Exposes an optic property value object to the API layer, where each member is addressed by a
 * byte index and matched against the Meta.OpticPropertyValue descriptors. Every override first
 * lets PropertyValueImpl handle the index and falls through to this type's members only when the
 * base returns false, so base members take priority. Reads and the one added operation go to the
 * wrapped IOpticPropertyValue. Change notifications from that object are turned into queued
 * property events.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class OpticPropertyValueImpl : PropertyValueImpl, IOpticPropertyValueImpl
{
    internal OpticPropertyValueImpl(ObjectManager objectManager, Welletec.Polynom.Api.IOpticPropertyValue fullMdmOpticPropertyValue)
        : base(objectManager, Meta.OpticPropertyValue, fullMdmOpticPropertyValue)
    {
        // Holds the same object that was passed to the base constructor, typed as
        // IOpticPropertyValue so the members below can be read without casts.
        OpticPropertyValue = fullMdmOpticPropertyValue;
    }
    
    public Welletec.Polynom.Api.IOpticPropertyValue OpticPropertyValue { get; }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        
        // ToValueData is the only operation added here. Its result is converted through
        // ObjectManager.GetApiObjectData before being handed to ReturnResult, and the method
        // returns whatever ReturnResult reports.
        if (Meta.OpticPropertyValue.ToValueData.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(OpticPropertyValue.ToValueData()));
        
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // Six read-only members are checked in order, and the first descriptor that matches
        // supplies the value. If none matches, value keeps whatever the base call assigned and
        // false is returned.
        if (Meta.OpticPropertyValue.Ambient.Match(index))
        {
            value = OpticPropertyValue.Ambient;
            return true;
        }
        if (Meta.OpticPropertyValue.Diffuse.Match(index))
        {
            value = OpticPropertyValue.Diffuse;
            return true;
        }
        if (Meta.OpticPropertyValue.Emission.Match(index))
        {
            value = OpticPropertyValue.Emission;
            return true;
        }
        if (Meta.OpticPropertyValue.Shininess.Match(index))
        {
            value = OpticPropertyValue.Shininess;
            return true;
        }
        if (Meta.OpticPropertyValue.Specularity.Match(index))
        {
            value = OpticPropertyValue.Specularity;
            return true;
        }
        if (Meta.OpticPropertyValue.Transparency.Match(index))
        {
            value = OpticPropertyValue.Transparency;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        // No member of this type is writable here, so any index the base does not accept is
        // rejected with false, including the six optic members read above.
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Maps the changed property name to its descriptor and queues an event for it. Names not
        // listed fall through with no second event, leaving them to the base call above.
        switch (propertyName)
        {
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Ambient):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Ambient);
                break;
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Diffuse):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Diffuse);
                break;
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Emission):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Emission);
                break;
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Shininess):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Shininess);
                break;
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Specularity):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Specularity);
                break;
            case nameof (Welletec.Polynom.Api.IOpticPropertyValue.Transparency):
                EnqueuePropertyEvent(Meta.OpticPropertyValue.Transparency);
                break;
        }
    }
}
