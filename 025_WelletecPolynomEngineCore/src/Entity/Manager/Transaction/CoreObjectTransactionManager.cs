using System.Collections;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction
{
    /// <summary>
    /// Records core-object changes into the innermost open transaction and answers reads that must
    /// see the changes not yet written.
    /// </summary>
    internal class CoreObjectTransactionManager : RepositoryTransactionManager, ICoreObjectTransactionManager
    {
        public CoreObjectTransactionManager(CoreObjectManager objectManager, CoreObjectRepository repository)
            : base(repository)
        {
            ObjectManager = objectManager;
        }

        public CoreObjectManager ObjectManager { get; }

        public new CoreObjectTransaction TopTransaction => (CoreObjectTransaction)base.TopTransaction;

        protected override RepositoryTransaction CreateTransaction(RepositoryTransaction parent)
        {
            return new CoreObjectTransaction(this, parent);
        }

        ICoreObjectTransaction ICoreObjectTransactionManager.BeginTransaction()
        {
            return (ICoreObjectTransaction)BeginTransaction();
        }

        public IEnumerator<ICoreObjectTransaction> GetEnumerator()
        {
            for (var transaction = TopTransaction; transaction != null; transaction = transaction.Parent)
            {
                yield return transaction;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Write(BaseChangerData changer)
        {
            CheckActiveTransaction();
            TopTransaction?.AddChanger(changer);
        }

        public void WriteChangesObject(ICoreObject coreObject, ObjectState state)
        {
            var id = coreObject.Identifier;
            switch (state)
            {
                case ObjectState.Created:
                case ObjectState.New:
                    Write(new CreateObjectChangerData(id, (int)state, coreObject));
                    break;
                case ObjectState.Deleted:
                case ObjectState.DeletePending:
                case ObjectState.ForDelete:
                    Write(new DeleteObjectChangerData(id, (int)state, coreObject));
                    break;
                default:
                    Write(new ModifyObjectChangerData(id, (int)state, coreObject));
                    break;
            }
        }

        public void WriteChangesPrimitiveMember(ICoreObject owner, IRunTimeAttribute member, object oldValue, object newValue)
        {
            Write(new AttributeChangerData(owner.Identifier, member, oldValue, newValue, ((CoreObject)owner).GetMember(member), owner));
        }

        public void WriteChangesOneEndMember(ICoreObject owner, IRunTimeRole role, ICoreObject oldValue, ICoreObject newValue)
        {
            Write(new OneEndChangerData(owner.Identifier, role.Index, newValue?.Identifier ?? CoreObjectIdentifier.Empty,
                oldValue?.Identifier ?? CoreObjectIdentifier.Empty, newValue, ((CoreObject)owner).GetMember(role), owner));
        }

        private static int ToManyEndAction(RepositoryTransactionAction type)
        {
            return type is RepositoryTransactionAction.Deleting or RepositoryTransactionAction.Removing
                or RepositoryTransactionAction.Disconnecting
                ? (int)ManyEndAction.Remove
                : (int)ManyEndAction.Add;
        }

        public void WriteChangesManyEndMember(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole role,
            IManyEndMember manyEndMember, ICoreObject item)
        {
            Write(new ItemManyEndChangerData(owner.Identifier, role.Index, item.Identifier, ToManyEndAction(type),
                manyEndMember, item, owner));
        }

        public void WriteChangesToAssociationClassEnd(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole member,
            IManyEndMember manyEndMember, ICoreObject item, ICoreObject associationClassObject)
        {
            Write(new PairManyEndChangerData(owner.Identifier, member.Index, item.Identifier, ToManyEndAction(type),
                associationClassObject?.Identifier ?? CoreObjectIdentifier.Empty, manyEndMember, item,
                associationClassObject, owner));
        }

        public void WriteOrderedManyEndMember(ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember,
            CoreObjectIdentifierEx item, int oldIndex, int newIndex)
        {
            Write(new MoveManyEndChangerData(owner.Identifier, role.Index, item.Identifier, oldIndex, newIndex,
                manyEndMember, null, owner));
        }

        public void WriteChangesRight(IIdentificable objIdentifier)
        {
            CheckActiveTransaction();
            TopTransaction?.WriteChangesRight(CoreObjectIdentifier.Create(objIdentifier));
        }

        public void SelectAssociatedObjects(ICoreObject owner, IRunTimeRole targetRole, IManyEndMember manyEndMember)
        {
            TopTransaction?.GetSelector().SelectAssociatedObjects(owner, targetRole, manyEndMember.InternalItems);
        }

        public void SelectAssociationClassObjects(ICoreObject owner, IManyEndMember manyEndMember)
        {
            if (manyEndMember.InternalItems is IAssociationClassCollection collection)
            {
                TopTransaction?.GetSelector().SelectAssociationObjects(owner, ((IRoleMember)manyEndMember).TypeInfo, collection);
            }
        }

        /// <summary>
        /// True when an open transaction has deleted the object.
        /// </summary>
        public bool CheckDeleted(CoreObjectIdentifier identifier)
        {
            foreach (CoreObjectTransaction transaction in this)
            {
                if (transaction.DeleteChangers.ContainsKey(identifier))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
