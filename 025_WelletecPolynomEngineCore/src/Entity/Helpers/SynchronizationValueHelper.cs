/*
 * Keeps both ends of a bidirectional association in step when one side changes. It handles
 * single-valued references, one-to-many collections, and many-to-many links held through an
 * association class object. Most public entry points get an EventHelper from EventHelperFactory,
 * change the owner's side, and mirror the change on the opposite object and on any former partner
 * that must let go. Only then do they call Emit, and they release the helper in a finally block.
 * SetValueOneEnd, AddItemManyEnd and RemoveItemManyEndMember are the low-level writers: each
 * optionally records the change for the repository when writeChange is set and queues a
 * notification. Caught failures are rethrown through ExceptionHandler.
 */
using System.Collections.Concurrent;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Helpers;

internal static class SynchronizationValueHelper
{
    /// <summary>
    /// Stores value in the owner's single-valued member for role and returns the previous value so
    /// callers can detach it from the other side.
    /// </summary>
    private static ICoreObject SetValueOneEnd(
        ICoreObject owner, IRunTimeRole role, ICoreObject value,
        EventHelper? events, bool writeChange = true)
    {
        ArgumentNullException.ThrowIfNull(owner, nameof(owner));
        ArgumentNullException.ThrowIfNull(role, nameof(role));

        try
        {
            var oldValue = ((CoreObject)owner).GetValueByRole(role);
            ((CoreObject)owner).SetReference(role, value);

            var associationClass = role.AssociationClassInfo?.AssociationClass;
            // When the owner is itself the association class object for this role, only the
            // reference is stored: no change is tracked and no notification is queued.
            if (associationClass != null && associationClass == owner.TypeInfo)
            {
                return oldValue;
            }

            if (writeChange)
            {
                owner.TrackChangeOneEndMember(role, oldValue, value);
            }

            // events is null on AssignOneEnd's association-class path, which is why the call is
            // null-conditional.
            events?.NotifyValueChanged(owner.Identifier, role, oldValue, value);

            return oldValue;
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    /// <summary>
    /// Brings the opposite side in line after owner's reference has already been switched from
    /// oldValue to newValue, holding the owner's lock throughout. Example: A.partner moves from D
    /// to B while B is paired with C. D's back reference is cleared (or A is removed from D's
    /// collection), C's reference to B is cleared, then B's back reference is set to A.
    /// </summary>
    private static void SynchronizationOneEnd(
        ICoreObject owner, IRunTimeRole role,
        ICoreObject? oldValue, ICoreObject? newValue,
        EventHelper? events, bool writeChange = true, bool checkAccess = true)
    {
        owner.Lock();
        try
        {
            var otherEnd = role.AssociationEnd.OtherEnd;
            if (oldValue != null)
            {
                // A link between two permanent objects cannot be broken; the throw happens before
                // anything on oldValue changes.
                if (owner.IsPermanent && oldValue.IsPermanent)
                {
                    throw new ChangePermanentObjectException();
                }

                // The member on oldValue that corresponds to the opposite association end, i.e.
                // the one that points back at owner.
                var roleInOldValue = (IRunTimeRole)oldValue.GetRunTimeMember(otherEnd);

                if (checkAccess)
                {
                    oldValue.CheckAccessWrite(roleInOldValue);
                }

                // A collection on the far side loses owner as one item; a single reference is set
                // to null.
                if (roleInOldValue.IsMultiple)
                {
                    RemoveItemManyEndMember(oldValue, roleInOldValue, owner, events, writeChange);
                }
                else
                {
                    SetValueOneEnd(oldValue, roleInOldValue, null, events, writeChange);
                }
            }

            if (newValue != null)
            {
                var roleInNewValue = (IRunTimeRole)newValue.GetRunTimeMember(otherEnd);
                if (checkAccess)
                {
                    newValue.CheckAccessWrite(roleInNewValue);
                }

                if (roleInNewValue.IsMultiple)
                {
                    AddItemManyEnd(
                        newValue, roleInNewValue, owner, events, writeChange,
                        roleInNewValue.IsOrdered);
                }
                else
                {
                    // A single-valued far end can hold only one partner, so newValue's current
                    // partner must be detached first. That partner's role is looked up via
                    // otherEnd.OtherEnd, which is the owner's own end.
                    var oldValueInNewValue =
                        ((CoreObject)newValue).GetValueByRole(roleInNewValue);

                    if (oldValueInNewValue != null)
                    {
                        var roleInOldValueOfNewValue = (IRunTimeRole)
                            oldValueInNewValue.GetRunTimeMember(otherEnd.OtherEnd);
                        // This call uses the default writeChange of true, whatever the caller
                        // passed.
                        SetValueOneEnd(
                            oldValueInNewValue, roleInOldValueOfNewValue, null, events);
                    }

                    // Finally points newValue back at owner, completing the pair.
                    SetValueOneEnd(newValue, roleInNewValue, owner, events, writeChange);
                }
            }
        }
        finally
        {
            owner.Unlock();
        }
    }

    /// <summary>
    /// Public assignment of a single-valued association end, e.g. setting a reference property; the
    /// owner's side and the opposite side are both updated before notifications go out.
    /// </summary>
    public static void AssignOneEnd(
        CoreObjectManager manager,
        ICoreObject owner, IRunTimeRole role, ICoreObject? value)
    {
        var associationClass = role.AssociationClassInfo?.AssociationClass;
        // An association class object only stores its end reference; no other object is updated
        // and no events are raised.
        if (associationClass != null && associationClass == owner.TypeInfo)
        {
            SetValueOneEnd(owner, role, value, null);
            return;
        }

        var events = EventHelperFactory.EnsureEventHelper(manager);
        try
        {
            var currentValue = ((CoreObject)owner).GetValueByRole(role);
            // Rejects the change up front when it would break a link between two permanent
            // objects.
            if (currentValue != null && owner.IsPermanent && currentValue.IsPermanent)
            {
                throw new ChangePermanentObjectException();
            }

            // The returned previous value is what SynchronizationOneEnd detaches.
            var oldValue =
                SetValueOneEnd(owner, role, value, events);
            SynchronizationOneEnd(owner, role, oldValue, value, events);

            // Reached only when every step succeeded, so a failure emits none of the queued
            // notifications.
            events.Emit();
        }
        finally
        {
            EventHelperFactory.ReleaseEventHelper(events);
        }
    }

    /// <summary>
    /// Appends value to owner's many-valued member. With fetch set, the items are loaded lazily
    /// before the add; otherwise the in-memory list is used. Callers pass the role's IsOrdered as
    /// fetch.
    /// </summary>
    private static void AddItemManyEnd(
        ICoreObject owner, IRunTimeRole role, ICoreObject value,
        EventHelper events,
        bool writeChange, bool fetch)
    {
        var roleValues = ((CoreObject)owner).GetManyEndMember(role);
        (fetch
            ? roleValues.FetchItems(DataObjectLoadType.Lazy)
            : roleValues.InternalItems).Add(value);

        if (writeChange)
        {
            owner.TrackChangeManyEndMember(RepositoryTransactionAction.Creating,
                role, roleValues, value);
        }

        events.NotifyAddCollectionChanged(owner.Identifier, role, value.Identifier);
    }

    /// <summary>
    /// Removes value from owner's many-valued member, recording the removal when writeChange is
    /// set.
    /// </summary>
    private static void RemoveItemManyEndMember(ICoreObject owner, IRunTimeRole role,
        ICoreObject value, EventHelper events, bool writeChange = true)
    {
        var manyEnd = ((CoreObject)owner).GetManyEndMember(role);
        // Ordered roles need the loaded items so the item's position can be recorded; otherwise
        // the in-memory list is enough.
        var manyEndItems = writeChange && role.IsOrdered
            ? manyEnd.FetchItems(DataObjectLoadType.Lazy)
            : manyEnd.InternalItems;

        if (writeChange)
        {
            if (role.IsOrdered)
            {
                // The position is taken before removal. For an item at index 2, the ordered change
                // is recorded as 2 to -1.
                var oldIndex = manyEndItems.IndexOf(value);
                owner.TrackChangeOrderedManyEndMember(role, manyEnd,
                    new CoreObjectIdentifierEx(value.Identifier, value.IsTransient),
                    oldIndex, -1);
            }

            owner.TrackChangeManyEndMember(RepositoryTransactionAction.Deleting,
                            role, manyEnd, value);
        }

        // Removal comes after tracking so IndexOf above still finds the item.
        manyEndItems.Remove(value);
        events.NotifyRemoveCollectionChanged(
            owner.Identifier, role, value.Identifier);
    }

    /// <summary>
    /// Adds value to owner's collection on a one-to-many association and points value back at
    /// owner. A value already owned elsewhere is moved. Example: child X in P1's collection added
    /// to P2 ends up in P2's collection with X's reference set to P2 and X removed from P1's
    /// collection. A null value does nothing.
    /// </summary>
    public static void AddOneToManyEnd(
        CoreObjectManager manager,
        ICoreObject owner, IRunTimeRole ownerMemberInfo, ICoreObject? value,
        bool writeChange = true, bool checkAccess = true)
    {
        // This entry point takes the manager's lock, unlike the others, which lock the owner.
        manager.Lock();

        try
        {
            if (value == null)
            {
                return;
            }

            try
            {
                var events = EventHelperFactory.EnsureEventHelper(manager);

                try
                {
                    var otherEnd = ownerMemberInfo.AssociationEnd.OtherEnd;

                    var otherMemberInfo = (IRunTimeRole)value.GetRunTimeMember(otherEnd);
                    // Write access on the opposite end is checked only when that end is navigable.
                    // The check runs before the owner's collection is changed.
                    if (checkAccess && otherMemberInfo.IsNavigable)
                    {
                        value.CheckAccessWrite(otherMemberInfo);
                    }

                    AddItemManyEnd(owner, ownerMemberInfo, value, events, writeChange,
                        ownerMemberInfo.IsOrdered);

                    // SetValueOneEnd returns value's former owner; when that differs from owner,
                    // value is taken out of the former owner's collection so it sits in only one.
                    var previousOwner =
                        SetValueOneEnd(value, otherMemberInfo, owner, events, writeChange);
                    if (previousOwner != null && previousOwner != owner)
                    {
                        var roleInPreviousOwner = (IRunTimeRole)
                            previousOwner.GetRunTimeMember(ownerMemberInfo.AssociationEnd);
                        RemoveItemManyEndMember(previousOwner, roleInPreviousOwner, value,
                            events, writeChange);
                    }

                    events.Emit();
                }
                finally
                {
                    EventHelperFactory.ReleaseEventHelper(events);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
        finally
        {
            manager.Unlock();
        }
    }

    /// <summary>
    /// Detaches value from owner's collection on a one-to-many association and clears value's back
    /// reference. Returns false for null or for a value not in the collection, true once both sides
    /// are updated.
    /// </summary>
    public static bool RemoveOneToManyEnd(
        CoreObjectManager manager, ICoreObject owner, IRunTimeRole ownerMemberInfo,
        ICoreObject? value, bool writeChange = true, bool checkAccess = true)
    {
        owner.Lock();
        try
        {
            if (value == null)
            {
                return false;
            }

            var manyEndMember = ((CoreObject)owner).GetManyEndMember(ownerMemberInfo);
            // Membership is tested by identifier, so no access check or change happens for an
            // absent value.
            if (!manyEndMember.Contains(value.Identifier))
            {
                return false;
            }

            try
            {
                var events = EventHelperFactory.EnsureEventHelper(manager);
                try
                {
                    var otherEnd = ownerMemberInfo.AssociationEnd.OtherEnd;

                    var otherMemberInfo = (IRunTimeRole)value.GetRunTimeMember(otherEnd);
                    if (checkAccess && otherMemberInfo.IsNavigable)
                    {
                        value.CheckAccessWrite(otherMemberInfo);
                    }

                    RemoveItemManyEndMember(owner, ownerMemberInfo, value, events,
                        writeChange);

                    // Clears value's single reference to owner, the mirror of the removal above.
                    SetValueOneEnd(value, otherMemberInfo, null, events, writeChange);

                    events.Emit();
                }
                finally
                {
                    EventHelperFactory.ReleaseEventHelper(events);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
        finally
        {
            owner.Unlock();
        }
    }

    /// <summary>
    /// Creates through the manager the association class object that links owner and value. It is
    /// transient if either participant is transient, and persistent otherwise.
    /// </summary>
    private static ICoreObject CreateAssociationObject(
        CoreObjectManager manager, ICoreObject owner,
        IRunTimeAssociationEnd ownerEnd,
        ICoreObject value, IRunTimeAssociationEnd valueEnd)
    {
        var storageType = CoreObjectStorageType.Persistent;
        if (value.IsTransient || owner.IsTransient)
        {
            storageType = CoreObjectStorageType.Transient;
        }

        var roleClass = ownerEnd.Association.AssociationClass!;
        // Initial member values keyed by end name. AddManyToManyEnd passes the ends crossed, so
        // the entry named after the owner role's end holds the added object and the other holds
        // owner.
        var dictionary = new Dictionary<string, object>
            { { valueEnd.Name, value }, { ownerEnd.Name, owner } };
        return manager.DirectCreate(roleClass, storageType, dictionary);
    }

    /// <summary>
    /// Adds associationClassObject to owner's association-class collection under key, the object on
    /// the other side, then queues a notification on the collection member's own role and tracks
    /// the change when writeChange is set.
    /// </summary>
    private static void AddItemToAssociationClassEnd(
        ICoreObject owner, IManyEndMember manyEndMember,
        IRunTimeRole manyEndRole, ICoreObject key,
        ICoreObject associationClassObject, EventHelper events,
        bool writeChange, bool fetch)
    {
        ((IAssociationClassCollection)(fetch
            ? manyEndMember.FetchItems(DataObjectLoadType.Lazy)
            : manyEndMember.InternalItems)).Add(
                key, associationClassObject);

        events.NotifyAddCollectionChanged(owner.Identifier, ((IRoleMember)manyEndMember).TypeInfo,
            associationClassObject.Identifier);

        if (writeChange)
        {
            owner.TrackChangeToAssociationClassEnd(
                RepositoryTransactionAction.Creating, manyEndRole, key,
                associationClassObject, manyEndMember);
        }
    }

    /// <summary>
    /// Links owner and coreObject on a many-to-many association by creating an association class
    /// object. That object is added to both sides' association-class collections, keyed by the
    /// other participant, and returned. A null coreObject returns null without changes.
    /// </summary>
    public static ICoreObject? AddManyToManyEnd(
        CoreObjectManager manager,
        ICoreObject owner, IRunTimeRole ownerMemberRole, ICoreObject? coreObject,
        bool writeChange = true, bool checkAccess = true)
    {
        owner.Lock();
        try
        {
            if (coreObject == null)
            {
                return null;
            }

            var events = EventHelperFactory.EnsureEventHelper(manager);

            try
            {
                var ownerEndInfo = ownerMemberRole.AssociationEnd;
                var valueEndInfo = ownerEndInfo.OtherEnd;
                var associationClassObject = CreateAssociationObject(manager, owner,
                    valueEndInfo, coreObject,
                    ownerEndInfo);

                try
                {
                    var toAssociationClassRole =
                        DataVault.GetToAssociationClassRole(ownerMemberRole);
                    var manyEndMember =
                        ((CoreObject)owner).GetManyEndMember(toAssociationClassRole);

                    var valueRole =
                        (IRunTimeRole)coreObject.GetRunTimeMember(valueEndInfo);

                    // Unlike the one-to-many paths, the access check here does not depend on
                    // IsNavigable; it runs after the association object is created, so a denial
                    // goes through the catch below.
                    if (checkAccess)
                    {
                        coreObject.CheckAccessWrite(valueRole);
                    }

                    // The owner's collection is loaded before the add (fetch: true); coreObject's
                    // side at 408 uses its in-memory list (fetch: false).
                    AddItemToAssociationClassEnd(owner, manyEndMember,
                        toAssociationClassRole,
                        coreObject, associationClassObject, events, writeChange,
                        fetch: true);

                    // Besides the association-class collection, listeners on the ordinary
                    // many-to-many role are told that coreObject was added.
                    events.NotifyAddCollectionChanged(owner.Identifier, ownerMemberRole,
                        coreObject.Identifier);

                    var toAssociationClassRoleValue =
                        DataVault.GetToAssociationClassRole(valueRole);
                    var manyEndMemberValue =
                        ((CoreObject)coreObject).GetManyEndMember(
                            toAssociationClassRoleValue);
                    AddItemToAssociationClassEnd(coreObject, manyEndMemberValue,
                        toAssociationClassRoleValue,
                        owner, associationClassObject, events, writeChange,
                        fetch: false);

                    events.NotifyAddCollectionChanged(coreObject.Identifier, valueRole,
                        owner.Identifier);

                    events.Emit();

                    return associationClassObject;
                }
                catch (Exception)
                {
                    // On any failure the freshly created association object gets its
                    // TransferChanges state set before the exception propagates.
                    associationClassObject.SetState(Common.Interfaces.ObjectState.TransferChanges, true);
                    throw;
                }
            }
            finally
            {
                EventHelperFactory.ReleaseEventHelper(events);
            }
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
        finally
        {
            owner.Unlock();
        }
    }

    /// <summary>
    /// Unlinks value from owner on a many-to-many association. Returns false for null or a value
    /// not linked, and throws when both objects are permanent, even before the membership check.
    /// </summary>
    public static bool RemoveManyToManyEnd(
        CoreObjectManager manager, ICoreObject owner, IRunTimeRole ownerMemberInfo,
        ICoreObject? value, bool writeChange = true, bool checkAccess = true)
    {
        owner.Lock();
        try
        {
            if (value == null)
            {
                return false;
            }

            if (owner.IsPermanent && value.IsPermanent)
            {
                throw new ChangePermanentObjectException();
            }

            var manyEndMember =
                (IManyToManyEndMember)((CoreObject)owner).GetManyEndMember(
                    ownerMemberInfo);
            if (!manyEndMember.Contains(value.Identifier))
            {
                return false;
            }

            try
            {
                var events = EventHelperFactory.EnsureEventHelper(manager);

                try
                {
                    var items = (IAssociationClassCollection)
                        owner.GetAssociationClassEndMember(ownerMemberInfo)
                        .FetchItems(DataObjectLoadType.Lazy);
                    // When an association class object exists for value, the manager deletes it,
                    // passing on writeChange and checkAccess.
                    if (items.TryGetValue(value.Identifier,
                            out ICoreObject associationClassObject))
                    {
                        manager.DeleteObject(associationClassObject, writeChange,
                            checkAccess);
                    }
                    else
                    {
                        // Without an association object, the entries are removed from both
                        // association-class collections directly; this branch tracks no change and
                        // queues no notification itself.
                        var valueEnd = ownerMemberInfo.AssociationEnd.OtherEnd;
                        var valueRole = (IRunTimeRole)value.GetRunTimeMember(valueEnd);

                        if (checkAccess)
                        {
                            value.CheckAccessWrite(valueRole);
                        }

                        items.Remove(value.Identifier);

                        value.GetAssociationClassEndMember(valueRole).
                            FetchItems(DataObjectLoadType.Lazy)
                            .Remove(owner.Identifier);
                    }

                    events.Emit();
                }
                finally
                {
                    EventHelperFactory.ReleaseEventHelper(events);
                }

                return true;
            }

            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
        finally
        {
            owner.Unlock();
        }
    }

    /// <summary>
    /// Throws the exception produced by Global.ExceptionHandler, so it never returns normally; the
    /// Exception return type lets callers write throw ExceptionHandler(ex).
    /// </summary>
    private static Exception ExceptionHandler(Exception ex)
    {
        throw Global.ExceptionHandler(ex);
    }
}
