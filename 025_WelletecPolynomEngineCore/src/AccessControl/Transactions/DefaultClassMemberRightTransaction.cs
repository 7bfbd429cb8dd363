/*
 * Tracks pending changes to class-level member default rights, keyed by class id and member name,
 * in three collections: create, update and delete. WriteChangeRight sorts each request into them
 * and cancels opposing pending operations in this transaction or further up its parent chain. Save
 * writes the collections through the owner's manager repository, deleting first, then inserting,
 * then updating. Rollback undoes the pending creates and deletes against the repository.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{

    internal class DefaultClassMemberRightTransaction
    {
        private readonly AccessControlTransaction _owner;

        /// <summary>
        /// Each collection is iterated as class id to member name to Right, as Rollback shows.
        /// </summary>
        public DefaultClassMemberRightCollection CreateRight { get; } = new DefaultClassMemberRightCollection();
        public DefaultClassMemberRightCollection UpdateRight { get; } = new DefaultClassMemberRightCollection();
        public DefaultClassMemberRightCollection DeleteRight { get; } = new DefaultClassMemberRightCollection();

        public DefaultClassMemberRightTransaction(AccessControlTransaction owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The repository is looked up through the owner's manager on each access.
        /// </summary>
        public AccessControlRepository Repository => _owner.Manager.Repository;

        public void Save(ITransactionScope scope)
        {
            // Empty collections are skipped, so no repository call is made for them.
            if (DeleteRight.Count > 0)
            {
                Repository.DeleteDefaultClassMemberRight(scope, DeleteRight);
            }

            if (CreateRight.Count > 0)
            {
                Repository.InsertDefaultClassMemberRight(scope, CreateRight);
            }

            if (UpdateRight.Count > 0)
            {
                Repository.UpdateDefaultClassMemberRight(scope, UpdateRight);
            }
        }

        public bool CheckChange()
        {
            return CreateRight.Count > 0 || UpdateRight.Count > 0 || DeleteRight.Count > 0;
        }

        public void Clear()
        {
            CreateRight.Clear();
            UpdateRight.Clear();
            DeleteRight.Clear();
        }

        /// <summary>
        /// Combines each collection with its counterpart from the given transaction.
        /// </summary>
        public void Merge(DefaultClassMemberRightTransaction data)
        {
            CreateRight.Merge(data.CreateRight);
            UpdateRight.Merge(data.UpdateRight);
            DeleteRight.Merge(data.DeleteRight);
        }

        public void WriteChangeRight(
            RepositoryTransactionAction action,
            int classId,
            string memberName,
            Right right)
        {
            // Writes to an inactive owner are silently dropped.
            if (!_owner.IsActive)
            {
                return;
            }

            switch (action)
            {
                case RepositoryTransactionAction.Addition:
                    // A pending delete for the key, found here or in an ancestor, is cancelled. A
                    // new value then becomes an update, while an equal value leaves nothing
                    // pending. For example, deleting a value of 5 and adding 5 records nothing,
                    // but adding 7 records an update to 7.
                    if (RemoveConflictDeleteRight(classId, memberName, out var oldRight))
                    {
                        if (oldRight.Value != right.Value)
                        {
                            UpdateRight.ReplaceOrAdd(classId, memberName, right);
                        }
                    }
                    else
                    {
                        CreateRight.ReplaceOrAdd(classId, memberName, right);
                    }

                    break;
                case RepositoryTransactionAction.Change:

                    // Any pending delete is cancelled. Only this level's CreateRight is checked,
                    // so a create still pending in a parent makes the change an update here.
                    RemoveConflictDeleteRight(classId, memberName, out _);

                    if (CreateRight.Contains(classId, memberName))
                    {
                        CreateRight.ReplaceOrAdd(classId, memberName, right);
                    }
                    else
                    {
                        UpdateRight.ReplaceOrAdd(classId, memberName, right);
                    }

                    break;
                case RepositoryTransactionAction.Deleting:

                    // A pending update is simply dropped. A pending create, here or in an
                    // ancestor, cancels out with the delete, so nothing is recorded; otherwise the
                    // delete is stored with its Right so that rollback can restore the value.
                    RemoveConflictUpdateRight(classId, memberName);

                    if (!RemoveConflictCreateRight(classId, memberName))
                    {
                        DeleteRight.Add(classId, memberName, right);
                    }

                    break;
            }
        }

        /// <summary>
        /// Removes the key from this level, or failing that from the nearest ancestor holding it.
        /// It stops at the first level where the key is found.
        /// </summary>
        public bool RemoveConflictCreateRight(int classId, string memberName)
        {
            bool exist = CreateRight.Remove(classId, memberName);
            if (!exist && (_owner.Parent != null))
            {
                exist = _owner.Parent.DefaultClassMemberRight.RemoveConflictCreateRight(classId, memberName);
            }

            return exist;
        }

        public bool RemoveConflictUpdateRight(int classId, string memberName)
        {
            bool exist = UpdateRight.Remove(classId, memberName);
            if (!exist && (_owner.Parent != null))
            {
                exist = _owner.Parent.DefaultClassMemberRight.RemoveConflictUpdateRight(classId, memberName);
            }

            return exist;
        }

        /// <summary>
        /// oldRight receives the value of the pending delete being cancelled, taken from this level
        /// or from the ancestor where it was found.
        /// </summary>
        public bool RemoveConflictDeleteRight(int classId, string memberName, out Right oldRight)
        {
            var exist = false;
            if (DeleteRight.TryGetRight(classId, memberName, out oldRight))
            {
                exist = DeleteRight.Remove(classId, memberName);
            }

            if (!exist && (_owner.Parent != null))
            {
                exist = _owner.Parent.DefaultClassMemberRight.RemoveConflictDeleteRight(classId, memberName, out oldRight);
            }

            return exist;
        }

        /// <summary>
        /// Updates have no rollback step; only creates and deletes are undone.
        /// </summary>
        public void Rollback()
        {
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        private void RollbackCreateRight()
        {
            foreach (var classRightsCollection in CreateRight)
            {
                foreach (var memberRightsCollection in classRightsCollection.Value)
                {
                    // Removes each pending created key from the repository.
                    Repository.RemoveDefaultClassMemberRight(classRightsCollection.Key, memberRightsCollection.Key, false);
                }
            }
        }

        private void RollbackUpdateRight()
        {
        }

        private void RollbackDeleteRight()
        {
            foreach (var classRightsCollection in DeleteRight)
            {
                foreach (var rightsCollection in classRightsCollection.Value)
                {
                    // Writes back each right that was pending deletion, with the class id narrowed
                    // to short to match the Int16 CLASSID column.
                    Repository.SetDefaultClassMemberRight((short)classRightsCollection.Key, rightsCollection.Key, rightsCollection.Value, false);
                }
            }
        }
    }
}
