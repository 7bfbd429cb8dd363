/*
 * Presents a permission object to the API layer, where members are addressed by byte index and
 * matched against Meta descriptors. Several members come from shared interfaces, so their
 * descriptors are taken from the Meta.Intf groups and matched together with Meta.Permission.
 * CurrentUserHasPermission and PermissionItems use the Permission group directly. Every override
 * asks ModelObjectImpl first. The wrapped IPermission supplies values, takes writes to Name,
 * Description and Code, performs Delete and provides the permission items collection, and its
 * change notifications are turned into queued property events.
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

internal class PermissionImpl : ModelObjectImpl, IPermissionImpl
{
    internal PermissionImpl(ObjectManager objectManager, Welletec.Polynom.Api.IPermission fullMdmPermission)
        : base(objectManager, Meta.Permission, fullMdmPermission, true)
    {
        Permission = fullMdmPermission;
    }
    
    public Welletec.Polynom.Api.IPermission Permission { get; }

    /// <summary>
    /// Each of these six views returns the same wrapped Permission object, typed as one of the
    /// interfaces it implements.
    /// </summary>
    public Welletec.Polynom.Api.IAbleToHaveChangeableName AbleToHaveChangeableName => Permission;

    public Welletec.Polynom.Api.IAbleToHaveDescription AbleToHaveDescription => Permission;

    public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId => Permission;

    public Welletec.Polynom.Api.IAbleToHaveName AbleToHaveName => Permission;

    public Welletec.Polynom.Api.ICodeableApiObject CodeableApiObject => Permission;

    public Welletec.Polynom.Api.IDeleteableApiObject DeleteableApiObject => Permission;

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        
        // Delete runs on the wrapped permission before ReturnVoid, so if Delete throws, no result
        // is returned.
        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            Permission.Delete();
            return operationImpl.ReturnVoid();
        }
        
        return false;
    }

    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // A new CollectionImpl is built over Permission.PermissionItems under the caller's
        // collectionId, with the properties model registry and this object passed in. The method
        // returns what IsAlive reports for it, and any other index returns false.
        if (Meta.Permission.PermissionItems.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Permission.PermissionItems, collectionId).IsAlive();
         
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;
        
        // Interface members are matched with Meta.Permission passed along with the index.
        // CurrentUserHasPermission below is different: it belongs to the Permission descriptors
        // themselves and is matched by index alone.
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Permission, index))
        {
            value = Permission.Name;
            return true;
        }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Permission, index))
        {
            value = Permission.Description;
            return true;
        }
        if (Meta.IntfCodeableApiObject.Code.Match(Meta.Permission, index))
        {
            value = Permission.Code;
            return true;
        }
        if (Meta.Permission.CurrentUserHasPermission.Match(index))
        {
            value = Permission.CurrentUserHasPermission;
            return true;
        }
        if (Meta.IntfAbleToHaveId.Id.Match(Meta.Permission, index))
        {
            value = Permission.Id;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;
        
        // Only Name, Description and Code are writable, so Id and CurrentUserHasPermission fall
        // through to false. A value of another type makes the string cast throw. Null is accepted
        // and compared like any other string, so setting null on a non-null name assigns null.
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Permission, index))
        {
            // Ordinal string equality decides whether to assign. An equal value is not written
            // again, but the index is still reported as handled.
            if (Permission.Name != (string)value)
                Permission.Name = (string)value;
            return true;
        }
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Permission, index))
        {
            if (Permission.Description != (string)value)
                Permission.Description = (string)value;
            return true;
        }
        if (Meta.IntfCodeableApiObject.Code.Match(Meta.Permission, index))
        {
            if (Permission.Code != (string)value)
                Permission.Code = (string)value;
            return true;
        }
        
        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Names are compared with nameof, which yields only the bare member name, so a Name change
        // maps to the same case whichever interface raised it. Interface members are queued with
        // Meta.Permission as context, while CurrentUserHasPermission uses its own descriptor.
        switch (propertyName)
        {
            case nameof (Welletec.Polynom.Api.IAbleToHaveChangeableName.Name):
                EnqueuePropertyEvent(Meta.Permission, Meta.IntfAbleToHaveChangeableName.Name);
                break;
            case nameof (Welletec.Polynom.Api.IAbleToHaveDescription.Description):
                EnqueuePropertyEvent(Meta.Permission, Meta.IntfAbleToHaveDescription.Description);
                break;
            case nameof (Welletec.Polynom.Api.ICodeableApiObject.Code):
                EnqueuePropertyEvent(Meta.Permission, Meta.IntfCodeableApiObject.Code);
                break;
            case nameof (Welletec.Polynom.Api.IPermission.CurrentUserHasPermission):
                EnqueuePropertyEvent(Meta.Permission.CurrentUserHasPermission);
                break;
            case nameof (Welletec.Polynom.Api.IAbleToHaveId.Id):
                EnqueuePropertyEvent(Meta.Permission, Meta.IntfAbleToHaveId.Id);
                break;
        }
    }
}
