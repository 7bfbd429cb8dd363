/*
 * Exposes the boolean Value of an enum item through the API's index-based member access, on top of
 * the description handling in EnumWithDescriptionItemImpl. GetValue and SetValue first let the
 * base resolve an index and only then test it against the Value metadata.
 * ProcessPropertyChangedEvent turns a Value change reported by the wrapped item into a queued
 * property event for that same metadata member, so clients reading Value and clients listening for
 * its changes use the same index.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

#region Object
internal partial class EnumBoolItemImpl : EnumWithDescriptionItemImpl, IEnumBoolItemImpl
{
    #region Static
    #endregion

    #region Construction/Destruction
    internal EnumBoolItemImpl(ObjectManager objectManager, IEnumBoolItem fullMdmEnumBoolItem) : base(
        objectManager, Meta.EnumBoolItem, fullMdmEnumBoolItem)
    {
        EnumBoolItem = fullMdmEnumBoolItem;
    }
    #endregion

    #region Properties
    public IEnumBoolItem EnumBoolItem { get; }
    #endregion

    #region Methods
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata


#region Active members
#region Object
internal partial class EnumBoolItemImpl
{
    #region ExecuteOperation
    /// <summary>
    /// Adds no operations of its own; any index the base does not handle yields false.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        // Checked only after the base declined, so an inherited member with a matching index would
        // be served by the base instead.
        if (Meta.EnumBoolItem.Value.Match(index))
        {
            value = EnumBoolItem.Value;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.EnumBoolItem.Value.Match(index))
        {
            // Unboxing throws if value is null or not a boxed bool. The wrapped item is written
            // only when the value differs, so assigning the current value leaves it untouched.
            if (EnumBoolItem.Value != (bool)value)
            {
                EnumBoolItem.Value = (bool)value;
            }
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // The constant pattern compares the string by value; names of other properties fall
        // through after the base has handled them.
        if (propertyName is nameof(IEnumBoolItem.Value))
        {
            EnqueuePropertyEvent(Meta.EnumBoolItem.Value);
        }
    }
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata
#endregion Active members
