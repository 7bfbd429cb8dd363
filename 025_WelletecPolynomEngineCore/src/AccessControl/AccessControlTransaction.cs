/*
 * Gathers the pending access-control changes of one repository transaction and writes them on
 * commit. The constructor creates one sub-transaction per rights table, each holding this
 * transaction as its owner, and the public WriteChange methods forward unchanged to the matching
 * one. HasChanges polls every sub-transaction and also counts objects registered through
 * SetDeletedObjects. CommitHandler saves the sub-transactions in a fixed order, passing the
 * deleted objects to the five that take them, while RollbackHandler rolls each back and then
 * empties their pending collections. Merge folds another transaction's deleted objects and pending
 * changes into this one.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.AccessControl
{
    /// <summary>
    /// Parent and Child are casts of the base properties, so any other transaction type in the
    /// chain would make them throw InvalidCastException.
    /// </summary>
    internal class AccessControlTransaction : RepositoryTransaction, IAccessControlTransaction
    {
        /// <summary>
        /// Appended by SetDeletedObjects and Merge without any check for duplicates. It is handed
        /// to Save for object, default, member, member-default and source-link rights.
        /// </summary>
        private readonly List<CoreObjectIdentifier> _deletedObjects = new List<CoreObjectIdentifier>();

        /// <summary>
        /// All seven sub-transactions are created here, so their properties are never null once
        /// construction is done.
        /// </summary>
        public AccessControlTransaction(AccessControlTransactionManager manager, RepositoryTransaction parent = null)
            : base(manager, parent)
        {
            Right = new RightTransaction(this);
            DefaultRight = new DefaultRightTransaction(this);
            DefaultClassRight = new DefaultClassRightTransaction(this);
            MemberRight = new MemberRightTransaction(this);
            DefaultMemberRight = new DefaultMemberRightTransaction(this);
            DefaultClassMemberRight = new DefaultClassMemberRightTransaction(this);
            SourceLinkRight = new SourceLinkRightTransaction(this);
        }

        /// <summary>
        /// Sub-transactions reach the repository through this cast, via _owner.Manager.Repository.
        /// </summary>
        public AccessControlTransactionManager Manager => (AccessControlTransactionManager)base.Manager;

        public new AccessControlTransaction Parent => (AccessControlTransaction)base.Parent;

        public new AccessControlTransaction Child => (AccessControlTransaction)base.Child;

        public RightTransaction Right { get; }
        public DefaultRightTransaction DefaultRight { get; }
        public DefaultClassRightTransaction DefaultClassRight { get; }
        public MemberRightTransaction MemberRight { get; }
        public DefaultMemberRightTransaction DefaultMemberRight { get; }
        public DefaultClassMemberRightTransaction DefaultClassMemberRight { get; }
        public SourceLinkRightTransaction SourceLinkRight { get; }

        /// <summary>
        /// Compares a local and a remote update package one kind at a time and returns true at the
        /// first conflict found. It checks five kinds: object rights, object defaults, member
        /// rights, member defaults and source-link rights.
        /// </summary>
        public bool CheckConflict(AccessControlUpdatePackage local, AccessControlUpdatePackage remote)
        {
            if (Right.CheckConflict(local.Rights, remote.Rights))
            {
                return true;
            }

            if (DefaultRight.CheckConflict(local.DefaultRights, remote.DefaultRights))
            {
                return true;
            }

            if (MemberRight.CheckConflict(local.MemberRights, remote.MemberRights))
            {
                return true;
            }

            if (DefaultMemberRight.CheckConflict(local.DefaultMemberRights, remote.DefaultMemberRights))
            {
                return true;
            }

            if (SourceLinkRight.CheckConflict(local.SourceLinkRights, remote.SourceLinkRights))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Appends rather than replaces. Passing the same two identifiers twice leaves four entries
        /// in the list.
        /// </summary>
        public void SetDeletedObjects(IList<CoreObjectIdentifier> deletedObjects)
        {
            _deletedObjects.AddRange(deletedObjects);
        }

        public void WriteChangeRight(
            RepositoryTransactionAction action,
            CoreObjectIdentifier subjectId,
            CoreObjectIdentifier objectId,
            Right right)
        {
            Right.WriteChangeRight(action, subjectId, objectId, right);
        }
        public void WriteChangeDefaultRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId,
            Right right)
        {
            DefaultRight.WriteChangeRight(action, objectId, right);
        }


        /// <summary>
        /// Class-level defaults are addressed by a plain int class id, not by an object identifier.
        /// </summary>
        public void WriteChangeDefaultClassRight(RepositoryTransactionAction action, int classId, Right right)
        {
            DefaultClassRight.WriteChangeRight(action, classId, right);
        }

         public void WriteChangeMemberRight(
            RepositoryTransactionAction action,
            CoreObjectIdentifier subjectId,
            CoreObjectIdentifier objectId,
            string memberName,
            Right right)
        {
            MemberRight.WriteChangeRight(action, subjectId, objectId, memberName, right);
        }
        public void WriteChangeDefaultMemberRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId,
            string memberName, Right right)
        {
            DefaultMemberRight.WriteChangeRight(action, objectId, memberName, right);
        }


        public void WriteChangeDefaultClassMemberRight(RepositoryTransactionAction action, int classId,
            string memberName, Right right)
        {
            DefaultClassMemberRight.WriteChangeRight(action, classId, memberName, right);
        }

        public void WriteChangeSourceLinkRight(
            RepositoryTransactionAction action,
            CoreObjectIdentifier subjectId,
            CoreObjectIdentifier objectId,
            Guid tag,
            Right right)
        {
            SourceLinkRight.WriteChangeRight(action, subjectId, objectId, tag, right);
        }

        /// <summary>
        /// Short-circuits at the first sub-transaction reporting changes. Deleted objects alone are
        /// enough to make this true even when no right changed.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                try
                {
                    return
                    Right.CheckChange()
                        || DefaultRight.CheckChange()
                        || DefaultClassRight.CheckChange()
                        || MemberRight.CheckChange()
                        || DefaultMemberRight.CheckChange()
                        || DefaultClassMemberRight.CheckChange()
                        || SourceLinkRight.CheckChange()
                        || _deletedObjects.Count > 0;
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                    // A bare throw rethrows the original exception with its stack trace after
                    // logging it.
                    throw;
                }
            }
        }

        /// <summary>
        /// Empties the pending collections of all seven sub-transactions.
        /// </summary>
        public void Clear()
        {
            Right.Clear();
            DefaultRight.Clear();
            DefaultClassRight.Clear();
            MemberRight.Clear();
            DefaultMemberRight.Clear();
            DefaultClassMemberRight.Clear();
            SourceLinkRight.Clear();
        }

        protected override void CommitHandler(ITransactionScope scope)
        {
            // An inactive transaction, or one with nothing pending, commits nothing and makes no
            // repository call.
            if (!IsActive)
            {
                return;
            }
            if (!HasChanges)
            {
                return;
            }

            try
            {
                // The two class-level sub-transactions are saved without the deleted-object list;
                // the other five receive it.
                Right.Save(scope, _deletedObjects);
                DefaultRight.Save(scope, _deletedObjects);
                DefaultClassRight.Save(scope);
                MemberRight.Save(scope, _deletedObjects);
                DefaultMemberRight.Save(scope, _deletedObjects);
                DefaultClassMemberRight.Save(scope);
                SourceLinkRight.Save(scope,_deletedObjects);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);

                // Core exceptions pass through unchanged. Anything else is wrapped in
                // WriteCoreException, which keeps the original message and holds the original as
                // its inner exception.
                if (e is CoreException)
                {
                    throw;
                }
                throw new WriteCoreException(e.Message, e);
            }
        }

        private void MergeRight(AccessControlTransaction transaction)
        {
            Right.Merge(transaction.Right);
            DefaultRight.Merge(transaction.DefaultRight);
            DefaultClassRight.Merge(transaction.DefaultClassRight);
            MemberRight.Merge(transaction.MemberRight);
            DefaultMemberRight.Merge(transaction.DefaultMemberRight);
            DefaultClassMemberRight.Merge(transaction.DefaultClassMemberRight);
            SourceLinkRight.Merge(transaction.SourceLinkRight);
        }

        /// <summary>
        /// Appends every deleted object of the other transaction, keeping duplicates.
        /// </summary>
        private void MergeDeleteObjects(AccessControlTransaction transaction)
        {
            foreach (var item in transaction._deletedObjects)
            {
                _deletedObjects.Add(item);
            }
        }

        /// <summary>
        /// Both casts throw unless the argument is an AccessControlTransaction. Deleted objects are
        /// merged before the pending rights.
        /// </summary>
        protected override void Merge(IRepositoryTransaction transaction)
        {
            MergeDeleteObjects((AccessControlTransaction)transaction);
            MergeRight((AccessControlTransaction)transaction);
        }

        protected override void RollbackHandler()
        {
            // Each sub-transaction undoes its pending work against the repository first. Clear
            // then drops the pending collections, so the rollbacks must run before it.
            Right.Rollback();
            DefaultRight.Rollback();
            DefaultClassRight.Rollback();
            MemberRight.Rollback();
            DefaultMemberRight.Rollback();
            DefaultClassMemberRight.Rollback();
            SourceLinkRight.Rollback();
            Clear();
        }

        public override void Dispose()
        {
   
        }
    }
}
