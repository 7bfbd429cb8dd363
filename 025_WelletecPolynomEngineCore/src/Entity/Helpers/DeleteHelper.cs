/*
 * Deletes a core object and cascades the deletion through its associations, while recording
 * changes, raising events and checking write access. The public Delete locks the object manager,
 * registers the object in the shared deletedObjects map and orderedObjects list, and then sends
 * each non-derived role to one helper by association kind. Those helpers call Delete again with
 * level + 1 for composite or association-class members, so one top-level call walks the whole
 * graph. Only the level 0 call finally marks the collected objects Deleted, in reverse visiting
 * order, so members reached later change state before their owners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;


namespace Welletec.Polynom.Engine.Core.Entity.Helpers
{
    // ReSharper disable PossibleMultipleEnumeration
    // ReSharper disable RedundantCaseLabel
    internal class DeleteHelper
    {
        /// <summary>
        /// Operates on the given manager's lock, access checks, rights, subscriptions and object
        /// lookup; holds no per-deletion state of its own, since that travels in the arguments.
        /// </summary>
        public DeleteHelper(CoreObjectManager objectManager)
        {
            ObjectManager = objectManager;
        }
        
        private CoreObjectManager ObjectManager { get; }
        
        /// <summary>
        /// Handles roles of transient associations. When the far end is composite, the related
        /// objects are deleted first, and only then is the collection cleared or the single
        /// reference reset to empty.
        /// </summary>
        private void DeleteTransientAssociation(ICoreObject deleteObject, IRunTimeRole role, EventHelper events, IDictionary<CoreObjectIdentifier, ICoreObject> deletedObjects, int level, IList<ICoreObject> orderedObjects, bool isWriteChange = true, bool checkAccess = true)
        {
            IRunTimeAssociationEnd otherEnd = role.AssociationEnd.OtherEnd;
            if (role.IsMultiple)
            {
                var members = deleteObject.GetManyEndMember((int)role.Index);
                if (otherEnd.IsComposite)
                {
                    // Source objects are taken from the fetched items, so members load before they
                    // are deleted; each one goes through Delete, which skips anything already in
                    // deletedObjects.
                    foreach (var sourceObj in members.FetchItems(DataObjectLoadType.Common).GetSourceObjects(DataObjectLoadType.Common))
                    {
                        Delete(sourceObj, events, deletedObjects, level + 1, orderedObjects, isWriteChange, checkAccess);
                    }
                }

                // Clearing happens after the composite cascade, so the members are still reachable
                // while they are being deleted.
                members.Clear(isWriteChange, checkAccess);
            }
            else
            {
                if (otherEnd.IsComposite)
                {
                    // The value can be null; Delete returns at once for null, so an unset
                    // composite reference is harmless here.
                    var memberObj = (ICoreObject)deleteObject.GetMemberValue(role);
                    Delete(memberObj, events, deletedObjects, level + 1, orderedObjects, isWriteChange, checkAccess);
                }

                deleteObject.SetReference(role, CoreObjectIdentifier.Empty);
            }
        }
        
        /// <summary>
        /// For a many-to-many role, the linking objects are the association-class instances. Each
        /// is deleted recursively, and that in turn unlinks both of its ends from each other.
        /// </summary>
        private void DeleteManyToMany(ICoreObject deleteObject, IRunTimeRole role, EventHelper events, IDictionary<CoreObjectIdentifier, ICoreObject> deletedObjects, int level, IList<ICoreObject> orderedObjects, bool isWriteChange = true, bool checkAccess = true)
        {
            // The bag is disposed by using at method exit, after every recursive Delete has
            // finished with it.
            using var objs = deleteObject
                .GetAssociationClassEndMember(role)
                .FetchItems(DataObjectLoadType.Common)
                .GetObjects(DataObjectLoadType.Common)
                .ToManagedBag();
            
            // No association-class instances means there is nothing to cascade and no rights to
            // compute.
            if (objs.Count == 0)
                return;
            
            // Check before delete
            if (checkAccess)
                ObjectManager.CalculateRightObjects(objs);
            
            // Each association-class object is deleted at level + 1, so state is only set by the
            // top-level call.
            foreach (var member in objs)
                Delete(member, events, deletedObjects, level + 1, orderedObjects, isWriteChange, checkAccess);
        }
        
        /// <summary>
        /// Handles one-to-many roles seen from the "one" side. A composite other end deletes each
        /// member that still points back here. A non-composite end instead nulls the back reference
        /// in each member that points here.
        /// </summary>
        private void DeleteManyEnd(ICoreObject deleteObject, IRunTimeRole role, EventHelper events, IDictionary<CoreObjectIdentifier, ICoreObject> deletedObjects, int level, IList<ICoreObject> orderedObjects, bool isWriteChange = true, bool checkAccess = true)
        {
            var otherEnd = role.AssociationEnd.OtherEnd;
            var identifier = deleteObject.Identifier;
            
            if (otherEnd.IsComposite)
            {
                var members = deleteObject.GetManyEndMember(role);
                var items = members.FetchItems(DataObjectLoadType.Common);
                
                // Already-deleted members are skipped, so a member removed earlier in the same
                // cascade is not processed twice.
                foreach (ICoreObject memberObj in items.GetObjects(DataObjectLoadType.Common))
                {
                    if (memberObj.IsDeleted)
                        continue;
                    
                    var otherEndMemberInfo = (IRunTimeRole)memberObj.GetRunTimeMember(otherEnd);
                    var reference = memberObj.GetMemberReference(otherEndMemberInfo, true);
                    
                    // A member whose back reference names another owner is logged and left
                    // untouched rather than deleted. For example, if the member's reference holds
                    // identifier X while this object is Y, the member survives.
                    if (!reference.Equals(identifier))
                    {
                        Logger.Current
                            .Warn($"Sync error: {memberObj}.{otherEnd.Name}={reference} but {deleteObject}.Identifier={deleteObject.Identifier}");
                        continue;
                    }

                    // The recursive delete runs before the removal event and change tracking, so
                    // the member's own cascade finishes before it leaves this collection.
                    Delete(memberObj, events, deletedObjects, level + 1, orderedObjects, isWriteChange, checkAccess);
                    events.NotifyRemoveCollectionChanged(deleteObject.Identifier, role, memberObj.Identifier);

                    if (isWriteChange)
                        deleteObject.TrackChangeManyEndMember(RepositoryTransactionAction.Removing, role, members, memberObj);
                }
                
                // Empties the loaded items in one step after the loop instead of removing each
                // member inside the enumeration.
                items.InnerClear();
                
                return;
            }

            // Non-composite case: members are not deleted, only detached.
            foreach (ICoreObject memberInfo in deleteObject.GetManyEndMember(role).FetchItems(DataObjectLoadType.Common).GetObjects(DataObjectLoadType.Common))
            {
                if (memberInfo.IsDeleted)
                    continue;
                
                var otherEndMemberInfo = (IRunTimeRole)memberInfo.GetRunTimeMember(otherEnd);
                
                // Write access is checked only for a navigable back role.
                if (checkAccess && otherEndMemberInfo.IsNavigable)
                    ObjectManager.CheckAccessObjectMemberWrite(memberInfo, otherEndMemberInfo);
                
                CoreObjectIdentifier oldIdentifier = memberInfo.GetMemberReference(otherEndMemberInfo, true);
                // Reset only a reference that actually equals this object; an empty or different
                // reference is left as it is.
                if (!oldIdentifier.IsEmpty && oldIdentifier.Equals(deleteObject.Identifier))
                {
                    memberInfo.SetReference(otherEndMemberInfo, CoreObjectIdentifier.Empty);
                    // The event reports the old value as the deleted object and the new value as
                    // null.
                    events.NotifyValueChanged(memberInfo.Identifier, otherEndMemberInfo, deleteObject, null);

                    if (isWriteChange)
                        memberInfo.TrackChangeOneEndMember(otherEndMemberInfo, deleteObject, null);
                }
            }
        }

        /// <summary>
        /// Handles single-valued roles. A composite other end deletes the referenced object.
        /// Otherwise the back side is unlinked: the deleted object is taken out of the other
        /// object's collection, or the other object's reference is cleared. Then this object's own
        /// reference change is reported.
        /// </summary>
        private void DeleteOneEnd(ICoreObject deleteObject, IRunTimeRole role, EventHelper events, IDictionary<CoreObjectIdentifier, ICoreObject> deletedObjects, int level, IList<ICoreObject> orderedObjects, bool isWriteChange = true, bool checkAccess = true)
        {
            IRunTimeAssociationEnd otherEnd = role.AssociationEnd.OtherEnd;
            
            if (otherEnd.IsComposite)
            {
                // Loaded with PreCommon; a null, deleted or already-collected object stops the
                // cascade at this role.
                var memberObj = (ICoreObject)deleteObject.GetValueByRole(role, true, DataObjectLoadType.PreCommon, false);
                if (memberObj == null || memberObj.IsDeleted || deletedObjects.ContainsKey(memberObj.Identifier))
                    return;
                
                Delete(memberObj, events, deletedObjects, level + 1, orderedObjects, isWriteChange, checkAccess);
            }
            else
            {
                CoreObjectIdentifier oldIdentifier = deleteObject.GetMemberReference(role, true);

                // An empty reference means nothing is linked, so no events or tracking happen for
                // this role.
                if (oldIdentifier.IsEmpty)
                    return;

                // The back role is looked up by the referenced object's type id and the far end;
                // when none is found, an ArgumentException is thrown.
                IRunTimeRole otherEndMemberInfo = ObjectManager.ModelManager.GetRole((int)oldIdentifier.TypeId, otherEnd) ?? throw new ArgumentException(nameof(otherEndMemberInfo));
                
                var memberObj = ObjectManager.GetObject(oldIdentifier, true, DataObjectLoadType.Common);
                
                // The back side is only touched when the referenced object is loaded, alive and
                // not part of this cascade. The own-side event and tracking below run in every
                // case, even when memberObj is null.
                if (memberObj != null && !memberObj.IsDeleted && !deletedObjects.ContainsKey(memberObj.Identifier))
                {
                    if (checkAccess && otherEndMemberInfo.IsNavigable)
                        ObjectManager.CheckAccessObjectMemberWrite(memberObj, otherEndMemberInfo);
                    
                    if (otherEnd.IsMultiple)
                    {
                        var members = memberObj.GetManyEndMember(otherEndMemberInfo);
                        // Removes directly from InternalItems, not through the public collection
                        // API.
                        members.InternalItems.Remove(deleteObject);
                        events.NotifyRemoveCollectionChanged(memberObj.Identifier, otherEndMemberInfo, deleteObject.Identifier);

                        if (isWriteChange)
                            memberObj.TrackChangeManyEndMember(RepositoryTransactionAction.Removing, otherEndMemberInfo, members, deleteObject);
                    }
                    else
                    {
                        memberObj.SetReference(otherEndMemberInfo, CoreObjectIdentifier.Empty);
                        events.NotifyValueChanged(memberObj.Identifier, otherEndMemberInfo, deleteObject, CoreObjectIdentifier.Empty);
                        
                        if (isWriteChange)
                            memberObj.TrackChangeOneEndMember(otherEndMemberInfo, deleteObject, null);
                    }
                }

                // The event reports the old identifier going to empty even though the reference
                // field itself is not reset in this branch.
                events.NotifyValueChanged(deleteObject.Identifier, role, oldIdentifier, CoreObjectIdentifier.Empty);

                if (isWriteChange)
                    deleteObject.TrackChangeOneEndMember(role, memberObj, null);
            }
        }
        
        
        /// <summary>
        /// Entry point and recursion target. Callers start with level 0 and share one
        /// deletedObjects map and orderedObjects list for the whole cascade. writeChange controls
        /// PrepareDelete and change tracking; deleteAssociationClassObject controls unlinking when
        /// the object is itself an association class.
        /// </summary>
        public void Delete(ICoreObject objectToDelete, EventHelper events, IDictionary<CoreObjectIdentifier, ICoreObject> deletedObjects, int level, IList<ICoreObject> orderedObjects, bool writeChange = true, bool checkAccess = true, bool deleteAssociationClassObject = true)
        {
            // Null, permanent and already-deleted objects are ignored without taking the lock.
            if (objectToDelete is null || objectToDelete.IsPermanent || objectToDelete.IsDeleted)
                return;
            
            ObjectManager.Lock();
            try
            {
                // Already deleting
                if (!deletedObjects.TryAdd(objectToDelete.Identifier, objectToDelete))
                    return;

                orderedObjects.Add(objectToDelete);
                // The object is flagged as deleting and added to the ordered list before any role
                // is processed, so nested calls already see it as taken.
                objectToDelete.SetDeleting();
                
                if (checkAccess)
                    ObjectManager.CheckAccessObjectWrite(objectToDelete);
                
                ObjectManager.RemoveFromAllInstances(objectToDelete);
                
                // Subscriptions stay frozen for all role processing and the final state changes;
                // the inner finally thaws them even when a role throws.
                ObjectManager.SubscriptionsManager.Freeze();
                
                try
                {
                    if (writeChange)
                    {
                        try
                        {
                            // Runs only when changes are written; a failure is logged here and
                            // rethrown, so the whole delete aborts before any role is touched.
                            objectToDelete.PrepareDelete();
                        }
                        catch (Exception e)
                        {
                            Logger.Current.Error(e);
                            throw;
                        }
                    }

                    // Exactly one branch applies per role, in this priority: transient
                    // association, many-to-many, multiple, then single roles without
                    // association-class info. Single roles that carry association-class info fall
                    // through with no handler.
                    foreach (IRunTimeRole role in objectToDelete.TypeInfo.AllRoles)
                    {
                        if (role.IsDerived)
                            continue;
                        
                        if (role.Association.IsTransient)
                        {
                            DeleteTransientAssociation(objectToDelete, role, events, deletedObjects, level, orderedObjects, writeChange, checkAccess);
                        }
                        else if (role.Kind == MultiplicityKind.ManyToMany)
                        {
                            DeleteManyToMany(objectToDelete, role, events, deletedObjects, level, orderedObjects, writeChange, checkAccess);
                        }
                        else if (role.IsMultiple)
                        {
                            DeleteManyEnd(objectToDelete, role, events, deletedObjects, level, orderedObjects, writeChange, checkAccess);
                        }
                        else if (role.AssociationClassInfo == null)
                        {
                            DeleteOneEnd(objectToDelete, role, events, deletedObjects, level, orderedObjects, writeChange, checkAccess);
                        }
                    }

                    // The association-class instance is unlinked from both of its ends after its
                    // own roles are processed.
                    if (deleteAssociationClassObject && objectToDelete.IsAssociationClass())
                        DeleteAssociationClassObject(objectToDelete, events, writeChange, checkAccess);

                    ObjectManager.RemoveAllRights(objectToDelete);
                    
                    // Nested calls stop here; only the outermost call applies final states.
                    if (level != 0)
                        return;

                    // Reverse order. If A was added, then B, then C, the states are set on C, B
                    // and then A.
                    foreach (ICoreObject coreObject in orderedObjects.Reverse())
                        coreObject.SetState(ObjectState.Deleted, events, writeChange);
                }
                finally
                {
                    ObjectManager.SubscriptionsManager.Unfreeze();
                }
            }
            catch (Exception e)
            {
                // A database connection failure also marks the manager's transaction as failed
                // before the exception is logged and rethrown.
                if (e is DatabaseConnectionException)
                    ObjectManager.FailureTransaction();
                
                Logger.Current.Error(e);
                throw;
            }
            finally
            {
                ObjectManager.Unlock();
            }
        }

        /// <summary>
        /// Removes sourceObj from targetObj's association-class collection and reports the removal
        /// on both the association-class role and the plain role.
        /// </summary>
        private void RemoveValue(
            ICoreObject associationClassObject
            , ICoreObject targetObj
            , ICoreObject sourceObj
            , IRunTimeAssociationEnd end
            , EventHelper events
            , bool writeChange, bool checkAccess)
        {
            IRunTimeRole targetRole = (IRunTimeRole)targetObj.GetRunTimeMember(end);

            if (checkAccess)
                ObjectManager.CheckAccessObjectMemberWrite(targetObj, targetRole);
            
            // Ordering is only tracked when changes are written. In that case the full fetched
            // collection is needed to find the member's position; otherwise the in-memory items
            // are enough.
            bool hasOrdering = writeChange && targetRole.IsOrdered;
            
            IRunTimeRole targetToAssoeciationClassRole = DataVault.GetToAssociationClassRole(targetRole);
            
            var membersTarget = targetObj.GetManyEndMember(targetToAssoeciationClassRole);
            
            var targetColl = hasOrdering
                ? membersTarget.FetchItems(DataObjectLoadType.Common)
                : membersTarget.InternalItems;
            
            if (hasOrdering)
            {
                // The index is read before Remove below, since after removal the key would no
                // longer be found; it is passed together with -1 to the ordered change record.
                int index = ((AssociationClassManyEndCollection)targetColl).IndexOfKey(sourceObj.Identifier);
                
                targetObj.TrackChangeOrderedManyEndMember(
                    targetToAssoeciationClassRole,
                    membersTarget,
                    new CoreObjectIdentifierEx(sourceObj.Identifier, sourceObj.IsTransient),
                    index, -1);
            }
            targetColl.Remove(sourceObj.Identifier);
			
            // Two notifications: the association-class role carries the association-class object's
            // identifier, and the plain role carries the source object's identifier.
            events.NotifyRemoveCollectionChanged(targetObj.Identifier, targetToAssoeciationClassRole, associationClassObject.Identifier);
            events.NotifyRemoveCollectionChanged(targetObj.Identifier, targetRole, sourceObj.Identifier);

            if (writeChange)
            {
                targetObj.TrackChangeToAssociationClassEnd(RepositoryTransactionAction.Removing, targetToAssoeciationClassRole, sourceObj, associationClassObject, membersTarget);
            }
        }

        /// <summary>
        /// Unlinks an association-class instance from both participants. It loads endpoint A and
        /// endpoint B, then calls RemoveValue twice so that each side drops the other. A missing
        /// endpoint throws when access is checked and returns silently otherwise.
        /// </summary>
        private void DeleteAssociationClassObject(ICoreObject associationClassObject, EventHelper events, bool writeChange = false, bool checkAccess = true)
        {
            if (!associationClassObject.IsAssociationClass())
                return;

            ObjectManager.Lock();
            try
            {
                // Endpoint A is reached through the far end of the A-to-class association.
                IRunTimeAssociation association = associationClassObject.TypeInfo.Association;
                IRunTimeAssociationEnd otherEnd = association.AssociationAToC.EndB;
                
                IRunTimeRole objectAInfo = (IRunTimeRole)associationClassObject.GetRunTimeMember(otherEnd);

                ICoreObject objectA = (ICoreObject)associationClassObject.GetValueByRole(objectAInfo, true, DataObjectLoadType.Common, false);

                if (objectA == null)
                {
                    // если это не удаление, то ошибка
                    // если удаление, то билет уже удален, как один из двух объектов ассоциации 
                    // или при самой первой попытке не был загружен (VALIDATE_REPT.Validate)
                    if (checkAccess)
                        throw new InvalidObjectStateException(associationClassObject.Identifier);
                    
                    return;
                }

                // The same variable is reused for the far end of the B-to-class association to
                // reach endpoint B.
                otherEnd = association.AssociationBToC.EndB;
                IRunTimeRole objectBInfo = (IRunTimeRole)associationClassObject.GetRunTimeMember(otherEnd);
                ICoreObject objectB = (ICoreObject)associationClassObject.GetValueByRole(objectBInfo, true, DataObjectLoadType.Common, false);

                if (objectB == null)
                {
                    // если это не удаление, то ошибка
                    // если удаление, то билет уже удален, как один из двух объектов ассоциации 
                    // или при самой первой попытке не был загружен (VALIDATE_REPT.Validate)
                    if (checkAccess)
                        throw new InvalidObjectStateException(associationClassObject.Identifier);
                    
                    return;
                }

                // First B is removed from A's collection along the association's B end, then A is
                // removed from B's collection along its A end.
                var otherEndAB = association.EndB;
                RemoveValue(associationClassObject, objectA, objectB, otherEndAB, events, writeChange, checkAccess);
			
                var otherEndBA = association.EndA;
                RemoveValue(associationClassObject, objectB, objectA, otherEndBA, events, writeChange, checkAccess);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
            finally
            {
                ObjectManager.Unlock();
            }
        }
    }
}
