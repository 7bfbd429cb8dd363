/*
 * Exposes a stored display item to the API as read-only data: its completion date and its user
 * task, with change notifications for both. Reads go to the base ModelObjectImpl first. The user
 * task is converted to API object data, while the date is returned as the wrapper holds it.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class BusinessProcessDisplayItemStoredImpl : ModelObjectImpl, IBusinessProcessDisplayItemStoredImpl
{
    internal BusinessProcessDisplayItemStoredImpl(ObjectManager objectManager, IBusinessProcessDisplayItemStored fullMdmBusinessProcessDisplayItemStored)
        : base(objectManager, Meta.BusinessProcessDisplayItemStored, fullMdmBusinessProcessDisplayItemStored, true)
    {
        BusinessProcessDisplayItemStored = fullMdmBusinessProcessDisplayItemStored;
    }

    public IBusinessProcessDisplayItemStored BusinessProcessDisplayItemStored { get; }

    /// <summary>
    /// Returns true once an index is matched here; on false, value keeps whatever the base call
    /// assigned to it.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.BusinessProcessDisplayItemStored.DateOfCompletion.Match(index))
        {
            value = BusinessProcessDisplayItemStored.DateOfCompletion;
            return true;
        }

        if (Meta.BusinessProcessDisplayItemStored.UserTask.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessDisplayItemStored.UserTask);
            return true;
        }

        return false;
    }



    /// <summary>
    /// No member is writable on this type, so an index the base does not take returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Unlisted property names queue nothing here beyond what the base already did.
        switch (propertyName)
        {
            case nameof(IBusinessProcessDisplayItemStored.DateOfCompletion):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItemStored.DateOfCompletion);
                break;
            case nameof(IBusinessProcessDisplayItemStored.UserTask):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItemStored.UserTask);
                break;
        }
    }
}
