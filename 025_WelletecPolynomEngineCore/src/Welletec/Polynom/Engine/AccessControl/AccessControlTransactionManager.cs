/*
 * Manages nested access-control transactions for an access-control repository and routes rights
 * changes into the innermost one. CreateTransaction yields AccessControlTransaction, which the
 * casts in TopTransaction and in the conflict walk rely on. Each Write method takes the instance
 * lock, calls CheckActiveTransaction, then forwards to TopTransaction, dropping the change when
 * there is none. PreUpdateCheckConflict checks an incoming update package against each transaction
 * from the top down to the root.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Concurrency;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.AccessControl
{
    internal class AccessControlTransactionManager : RepositoryTransactionManager
    {
        public AccessControlTransactionManager(Core.AccessControl.AccessControlRepository repository)
            : base(repository)
        {
        }

        /// <summary>
        /// Hides the base property with a typed one; code holding this object as
        /// RepositoryTransactionManager gets the base member instead.
        /// </summary>
        public new Core.AccessControl.AccessControlTransaction TopTransaction =>
            (Core.AccessControl.AccessControlTransaction) base.TopTransaction;

        public new Core.AccessControl.AccessControlRepository Repository =>
            (Core.AccessControl.AccessControlRepository) base.Repository;

        /// <summary>
        /// Per-instance lock taken by the conflict check and by every Write method;
        /// SetDeletedObjects does not take it.
        /// </summary>
        private readonly object _locker = new object();

        protected override RepositoryTransaction CreateTransaction(RepositoryTransaction parent)
        {
            return new Core.AccessControl.AccessControlTransaction(this, parent);
        }

        public void SetDeletedObjects(IList<CoreObjectIdentifier> deletedObjects)
        {
            CheckActiveTransaction();
            // With no top transaction the list is ignored.
            TopTransaction?.SetDeletedObjects(deletedObjects);
        }

        public bool PreUpdateCheckConflict(UpdatePackage updatePackage)
        {
            // Null or empty packages never conflict, and return before the lock is taken.
            if (updatePackage == null || updatePackage.IsEmpty)
                return false;
            lock (_locker)
            {
                for (var transaction = TopTransaction; transaction != null;
                    transaction = (Core.AccessControl.AccessControlTransaction) transaction.Parent)
                {
                    // A fresh local package is built from each transaction on every call, with an
                    // empty session id and the concurrency mode of the manager's owner.
                    var localPackage = AccessControlUpdatePackageFactory.Create(transaction, Guid.Empty,
                        Repository.AccessControlManager.Owner.ConcurrencyMode);
                    // Cast inside the loop, so a package of another type fails only when at least
                    // one transaction exists; with none, the method returns false.
                    var package = (AccessControlUpdatePackage) updatePackage;

                    // The first conflicting transaction, nearest the top, decides; returning from
                    // inside the lock block releases the lock.
                    if (transaction.CheckConflict(localPackage, package))
                        return true;
                }
            }

            return false;
        }

        public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier securitySubjectId,
            CoreObjectIdentifier objectId, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                // Read inside the lock after the check, so the change lands in whichever
                // transaction is top at this moment.
                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeRight(action, securitySubjectId, objectId, right);
            }
        }

        /// <summary>
        /// Default rights carry no security subject, only the object and the right.
        /// </summary>
        public void WriteChangeDefaultRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId,
            Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeDefaultRight(action, objectId, right);
            }
        }

        /// <summary>
        /// Class-wide default right, keyed by an int class id rather than an object identifier.
        /// </summary>
        public void WriteChangeDefaultClassRight(RepositoryTransactionAction action, int classId, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeDefaultClassRight(action, classId, right);
            }
        }

        /// <summary>
        /// Like WriteChangeRight, but scoped to one named member of the object.
        /// </summary>
        public void WriteChangeMemberRight(RepositoryTransactionAction action, CoreObjectIdentifier securitySubjectId,
            CoreObjectIdentifier objectId, string memberName, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeMemberRight(action, securitySubjectId, objectId, memberName, right);
            }
        }

        public void WriteChangeDefaultMemberRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId,
            string memberName, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeDefaultMemberRight(action, objectId, memberName, right);
            }
        }

        public void WriteChangeDefaultClassMemberRight(RepositoryTransactionAction action, int classId,
            string memberName, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeDefaultClassMemberRight(action, classId, memberName, right);
            }
        }

        /// <summary>
        /// Link rights add a Guid tag alongside the subject and the object.
        /// </summary>
        public void WriteChangeSourceLinkRight(RepositoryTransactionAction action, CoreObjectIdentifier subjectId,
            CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            lock (_locker)
            {
                CheckActiveTransaction();

                var transaction = TopTransaction;
                if (transaction == null)
                    return;

                transaction.WriteChangeSourceLinkRight(action, subjectId, objectId, tag, right);
            }
        }
    }
}
