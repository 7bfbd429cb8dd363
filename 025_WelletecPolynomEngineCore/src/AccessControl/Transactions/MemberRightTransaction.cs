/*
 * Buffers member-level right changes made in an access control transaction in three collections:
 * create, update and delete. Each collection is keyed by subject, object type id, object id and
 * member name. WriteChangeRight folds each new change into these collections so that opposing
 * changes cancel out, and it looks in the parent transaction when the current level has no
 * matching entry. Save writes the net changes to the repository through the given scope, and
 * Rollback undoes the recorded creates and deletes in the repository. CheckConflict compares a
 * local change map with a remote one and drops local changes that the remote side already matches.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions;

/// <summary>
/// The only state of its own is the three collections; the activity flag, the parent transaction
/// and the manager are all read from the owning AccessControlTransaction.
/// </summary>
internal class MemberRightTransaction
{
    private readonly AccessControlTransaction _owner;

    /// <summary>
    /// Rights that appeared in this transaction; Save inserts them and Rollback removes them from
    /// the repository.
    /// </summary>
    public MemberRightCollection CreateMemberRight { get; } = [];

    public MemberRightCollection UpdateMemberRight { get; } = [];

    /// <summary>
    /// Rights removed in this transaction, stored with their removed value so
    /// RollbackDeleteMemberRight can set that value back.
    /// </summary>
    public MemberRightCollection DeleteMemberRight { get; } = [];

    public MemberRightTransaction(AccessControlTransaction owner)
    {
        _owner = owner;
    }

    public AccessControlRepository Repository
    {
        // Resolved through the owner's manager on each access rather than cached in a field.
        get { return _owner.Manager.Repository; }
    }

    public void Save(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
    {
        // Rights of whole deleted objects are removed first, and those objects are then taken out
        // of the pending per-member deletes so the delete call below does not target them again; a
        // null or empty list skips this step.
        if (deletedObjects != null && deletedObjects.Count > 0)
        {
            Repository.DeleteMemberRight(scope, deletedObjects);
            foreach (var deletedObj in deletedObjects)
            {
                foreach (var subjectMembers in DeleteMemberRight)
                {
                    if (subjectMembers.Value.TryGetValue(deletedObj.TypeId, out var typeMembers))
                        typeMembers.Remove(deletedObj.ObjectId);
                }
            }
        }
        // Order is delete, insert, then update, and each repository call is skipped when its
        // collection is empty.
        if (DeleteMemberRight.Count > 0)
            Repository.DeleteMemberRight(scope, DeleteMemberRight);
        if (CreateMemberRight.Count > 0)
            Repository.InsertMemberRight(scope, CreateMemberRight);
        if (UpdateMemberRight.Count > 0)
            Repository.UpdateMemberRight(scope, UpdateMemberRight);
    }

    /// <summary>
    /// Walks only the keys that both maps share, down to subject, type, object and member. A local
    /// create and a remote create with the same value cancel without conflict. A local create
    /// facing a remote delete, or a different value, is a conflict. A local update facing a remote
    /// delete with the same value is dropped. Every other pairing is ignored.
    /// </summary>
    public bool CheckConflict(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> local, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> remote)
    {
        foreach (var remSubjectMembers in remote)
        {
            var subjectId = remSubjectMembers.Key;
            if (local.TryGetValue(subjectId, out var locSubjectMembers))
            {
                foreach (var remTypeMembers in remSubjectMembers.Value)
                {
                    var typeId = remTypeMembers.Key;
                    if (locSubjectMembers.TryGetValue(typeId, out var locTypeMembers))
                    {
                        foreach (var remObjMembers in remTypeMembers.Value)
                        {
                            var objId = remObjMembers.Key;
                            var remMembers = remObjMembers.Value;
                            if (locTypeMembers.TryGetValue(objId, out var locMembers))
                            {
                                foreach (var member in remMembers)
                                {
                                    var memberName = member.Key;
                                    if (locMembers.TryGetValue(memberName, out var locRight))
                                    {
                                        var objectId = CoreObjectIdentifier.Create(typeId, objId);
                                        var remRight = member.Value;
                                        if (locRight.Type == RightChangeType.Create)
                                        {
                                            if (remRight.Type == RightChangeType.Create)
                                            {
                                                // Example: both sides created value 5 for one
                                                // member, so the local create is removed through the
                                                // parent chain and the next member is checked.
                                                if (remRight.Right.Value == locRight.Right.Value)
                                                {
                                                    RemoveConflictCreateRight(subjectId, objectId, memberName);
                                                    // Continues only the innermost member loop, so the
                                                    // remaining members of the same object are still
                                                    // compared.
                                                    continue;
                                                }
                                                else
                                                    return true;
                                            }
                                            else if (remRight.Type == RightChangeType.Delete)
                                                return true;
                                        }
                                        else if (locRight.Type == RightChangeType.Update && remRight.Type == RightChangeType.Delete)
                                        {
                                            if (remRight.Right.Value == locRight.Right.Value)
                                                RemoveConflictUpdateRight(subjectId, objectId, memberName);
                                            else
                                                return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Reached when no pairing returned early, including when the maps share no keys.
        return false;
    }

    public bool CheckChange()
    {
        return CreateMemberRight.Count > 0 || UpdateMemberRight.Count > 0 || DeleteMemberRight.Count > 0;
    }

    /// <summary>
    /// Drops pending creates and updates for the subject; pending deletes for it stay in place.
    /// </summary>
    public void Remove(CoreObjectIdentifier subjectId)
    {
        CreateMemberRight.Remove(subjectId);
        UpdateMemberRight.Remove(subjectId);
    }

    public void Clear()
    {
        CreateMemberRight.Clear();
        UpdateMemberRight.Clear();
        DeleteMemberRight.Clear();
    }

    /// <summary>
    /// Folds another transaction's three collections into the matching collections here, for
    /// example when a child's changes are taken up by its parent.
    /// </summary>
    public void Merge(MemberRightTransaction data)
    {
        CreateMemberRight.Merge(data.CreateMemberRight);
        UpdateMemberRight.Merge(data.UpdateMemberRight);
        DeleteMemberRight.Merge(data.DeleteMemberRight);
    }

    public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        // Changes reported while the owner is inactive are not recorded at all.
        if (!_owner.IsActive) { return; }
        switch (action)
        {
            case RepositoryTransactionAction.Creating:
                // A right deleted earlier (here or in an ancestor) and created again becomes an
                // update, because the stored row still exists from the repository's point of view.
                if (RemoveConflictDeleteRight(subjectId, objectId, memberName, out var _))
                    UpdateMemberRight.ReplaceOrAdd(subjectId, objectId, memberName, right);
                else
                    CreateMemberRight.ReplaceOrAdd(subjectId, objectId, memberName, right);
                break;
            case RepositoryTransactionAction.Change:
                // Any pending delete is discarded, and a right created in this same transaction
                // keeps its create entry with the new value instead of gaining a separate update.
                RemoveConflictDeleteRight(subjectId, objectId, memberName, out var _);
                if (CreateMemberRight.Contains(subjectId, objectId, memberName))
                    CreateMemberRight.Replace(subjectId, objectId, memberName, right);
                else
                    UpdateMemberRight.ReplaceOrAdd(subjectId, objectId, memberName, right);
                break;
            case RepositoryTransactionAction.Deleting:
                // Any pending update is dropped first. If a pending create is then found and
                // removed, the right never reached storage, so the create and delete cancel and no
                // delete is recorded.
                RemoveConflictUpdateRight(subjectId, objectId, memberName);
                if (!RemoveConflictCreateRight(subjectId, objectId, memberName))
                    DeleteMemberRight.Add(subjectId, objectId, memberName, right);
                break;
        }
    }

    public bool RemoveConflictCreateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        // Searches this level first, then the parent's MemberRight recursively, and stops at the
        // first level that held the entry; false means no level held it.
        var container = CreateMemberRight.Remove(subjectId, objectId, memberName);
        if (!container)
            container = _owner.Parent != null && _owner.Parent.MemberRight.RemoveConflictCreateRight(subjectId, objectId, memberName);
        return container;
    }

    public bool RemoveConflictUpdateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        var container = UpdateMemberRight.Remove(subjectId, objectId, memberName);
        if (!container)
            container = _owner.Parent != null && _owner.Parent.MemberRight.RemoveConflictUpdateRight(subjectId, objectId, memberName);
        return container;
    }

    public bool RemoveConflictDeleteRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, out Right oldRight)
    {
        var container = false;
        // The stored value is read before removal; when this level misses, the parent's search
        // overwrites oldRight with its own result.
        if (DeleteMemberRight.TryGetRight(subjectId, objectId, memberName, out oldRight))
            container = DeleteMemberRight.Remove(subjectId, objectId, memberName);
        if (!container)
            container = _owner.Parent != null && _owner.Parent.MemberRight.RemoveConflictDeleteRight(subjectId, objectId, memberName, out oldRight);
        return container;
    }

    public void Rollback()
    {
        // Creates are undone by removing them and deletes by restoring their stored values.
        RollbackCreateMemberRight();
        RollbackDeleteMemberRight();
        RollbackUpdateMemberRight();
    }

    private void RollbackCreateMemberRight()
    {
        foreach (var subjectMembers in CreateMemberRight)
        {
            foreach (var typeMembers in subjectMembers.Value)
            {
                foreach (var objMembers in typeMembers.Value)
                {
                    foreach (var member in objMembers.Value)
                    {
                        // Only the repository's copy is changed; CreateMemberRight itself keeps
                        // its entries.
                        Repository.RemoveMemberRight(subjectMembers.Key, CoreObjectIdentifier.Create(typeMembers.Key, objMembers.Key), member.Key);
                    }
                }
            }
        }
    }

    private void RollbackUpdateMemberRight()
    {
    }

    private void RollbackDeleteMemberRight()
    {
        foreach (var subjectMembers in DeleteMemberRight)
        {
            foreach (var typeMembers in subjectMembers.Value)
            {
                foreach (var objMembers in typeMembers.Value)
                {
                    foreach (var member in objMembers.Value)
                    {
                        // Sets back the value that was stored when the delete was recorded in
                        // DeleteMemberRight.
                        Repository.SetMemberRight(subjectMembers.Key, CoreObjectIdentifier.Create(typeMembers.Key, objMembers.Key), member.Key, member.Value);
                    }
                }
            }
        }
    }
}
