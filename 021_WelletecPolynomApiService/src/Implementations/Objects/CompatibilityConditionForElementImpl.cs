/*
 * Object API view of a compatibility condition tied to one element. On top of
 * CompatibilityConditionImpl it adds the Element reference, readable and writable by member index.
 * It also queues an event when the wrapped condition reports that Element changed. Every override
 * defers to the base class first.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class CompatibilityConditionForElementImpl : CompatibilityConditionImpl, ICompatibilityConditionForElementImpl
{
    internal CompatibilityConditionForElementImpl(ObjectManager objectManager, ICompatibilityConditionForElement fullMdmCompatibilityConditionForElement)
        : base(objectManager, Meta.CompatibilityConditionForElement, fullMdmCompatibilityConditionForElement)
    {
        CompatibilityConditionForElement = fullMdmCompatibilityConditionForElement;
    }

    public ICompatibilityConditionForElement CompatibilityConditionForElement { get; }

    /// <summary>
    /// Adds no operations of its own, so the base chain decides every index.
    /// </summary>
    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.CompatibilityConditionForElement.Element.Match(index))
        {
            value = ObjectManager.GetApiObjectData(CompatibilityConditionForElement.Element);
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.CompatibilityConditionForElement.Element.Match(index))
        {
            var oldObjIwmElement = CompatibilityConditionForElement.Element;
            // The incoming value is cast to ApiObjectData and resolved to its element
            // implementation. If the lookup gives null, the ?. yields null and the condition's
            // element is set to null.
            var newObjIwmElement = ObjectManager.GetObjectImpl<IElementImpl>((DataContract.Objects.ApiObjectData)value, true)?.Element;
            // Assigns only on a real change. For example, passing the element that is already set
            // leaves the wrapped condition alone.
            if (oldObjIwmElement != newObjIwmElement)
                CompatibilityConditionForElement.Element = newObjIwmElement;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(Welletec.Polynom.Api.ICompatibilityConditionForElement.Element):
                EnqueuePropertyEvent(Meta.CompatibilityConditionForElement.Element);
                break;
        }
    }
}
