/*
 * Exposes a permission item, which holds a boolean value along with role and permission
 * references, to the API layer by byte index against the Meta.PermissionItem descriptors.
 * ModelObjectImpl handles each index first. No operations are overridden, so ExecuteOperation
 * comes entirely from the base. Value is readable and writable, while Role and Permission are
 * read-only references returned as API object data. Change notifications for the three members
 * become queued property events.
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

internal class PermissionItemImpl : ModelObjectImpl, IPermissionItemImpl
{
    internal PermissionItemImpl(ObjectManager objectManager, Welletec.Polynom.Api.IPermissionItem fullMdmPermissionItem)
        : base(objectManager, Meta.PermissionItem, fullMdmPermissionItem, true)
    {
        PermissionItem = fullMdmPermissionItem;
    }
    
    public Welletec.Polynom.Api.IPermissionItem PermissionItem { get; }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.PermissionItem.Value.Match(index))
        {
            value = PermissionItem.Value;
            return true;
        }
        if (Meta.PermissionItem.Role.Match(index))
        {
            // Both references are converted through ObjectManager.GetApiObjectData instead of
            // being returned as model objects.
            value = ObjectManager.GetApiObjectData(PermissionItem.Role);
            return true;
        }
        if (Meta.PermissionItem.Permission.Match(index))
        {
            value = ObjectManager.GetApiObjectData(PermissionItem.Permission);
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        // Value is the only writable member. Role and Permission fall through to false unless the
        // base accepts the index.
        if (Meta.PermissionItem.Value.Match(index))
        {
            // A non-bool value makes the cast throw, and null fails to unbox. A matching value
            // skips the assignment but still counts as handled: setting true on an item that is
            // already true returns true without writing.
            if (PermissionItem.Value != (bool)value)
                PermissionItem.Value = (bool)value;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Only these three names queue an event here. Anything else is left to the base call.
        switch (propertyName)
        {
            case nameof (Welletec.Polynom.Api.IPermissionItem.Value):
                EnqueuePropertyEvent(Meta.PermissionItem.Value);
                break;
            case nameof (Welletec.Polynom.Api.IPermissionItem.Role):
                EnqueuePropertyEvent(Meta.PermissionItem.Role);
                break;
            case nameof (Welletec.Polynom.Api.IPermissionItem.Permission):
                EnqueuePropertyEvent(Meta.PermissionItem.Permission);
                break;
        }
    }
}
