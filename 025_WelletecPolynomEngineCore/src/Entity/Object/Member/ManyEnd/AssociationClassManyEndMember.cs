/*
 * Acts as the member side of a many-end reached through an association class, paired with a target
 * many-to-many member set by SetTargetMember and storing its pairs in
 * AssociationClassManyEndCollection. Loading waits until a target exists and then runs through the
 * manager. Fetch state and cached-object resets are forwarded to the target so both ends stay in
 * step. Plain Add, Remove, range changes and clearing throw InvalidOperationException; Move
 * records the order change and raises a notification for the target.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
    internal class AssociationClassManyEndMember : ManyEndMember
    {
        public AssociationClassManyEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo) : base(owner, typeInfo)
        {
        }

        #region ClassAssociation

        public void SetTargetMember(IManyToManyEndMember targetMember)
        {
            _targetMember = targetMember;
        }

        protected override IManyEndCollection CreateInternalItems()
        {
            return new AssociationClassManyEndCollection(this);
        }

        private IManyToManyEndMember _targetMember;

        /// <summary>
        /// Fetching counts as needed only once a target member is set, because Fetch passes the
        /// target's association end to the manager.
        /// </summary>
        public override bool NeedFetch
        {
            get => base.NeedFetch && _targetMember != null;
            protected set => base.NeedFetch = value;
        }

        protected override void Fetch(IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Interaction)
        {
            try
            {
                lock (Locker)
                {
                    if (!NeedFetch || !AccessRead)
                    {
                        return;
                    }
                    // A transient owner has nothing stored yet, so it is marked fetched without
                    // loading.
                    if (Owner.IsTransient)
                    {
                        SetFetched();
                        return;
                    }
                    
                    if (!CanFetchItem())
                    {
                        return;
                    }

                    if (NeedFetch)
                    {
                        // The manager fills this member's items using the target's association
                        // end; SetFetched then marks the target fetched as well.
                        Manager.FetchAssociationClassObjects(Owner, role, ((IRoleMember)_targetMember).TypeInfo.AssociationEnd, this, loadType);
                        SetFetched();

                    }
                    // Right objects are recalculated on the source objects after every fetch that
                    // gets past the checks above.
                    Manager.CalculateRightObjects(InternalItems.GetSourceObjects(loadType));
                }
            }
            catch (Exception ex)
            {
                // Any failure is passed to Global.ExceptionHandler, and the exception it returns
                // is thrown.
                throw Global.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Checks that a change is allowed, then moves within the fetched collection. When the
        /// indices differ, it records the order change on the owner and raises a move notification
        /// for the target member.
        /// </summary>
        public override CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
        {
            CheckChangeValue();

            lock (Locker)
            {
                var id = DirectMove(oldIndex, newIndex);
                if (id.IsEmpty)
                {
                    return id;
                }
                Owner.TrackChangeOrderedManyEndMember(TypeInfo, this, id, oldIndex, newIndex);
                Owner.NotifyMoveCollectionChanged(TargetMember, id.Identifier, oldIndex, newIndex);
                return id;
            }
        }

       


        public IManyEndMember TargetMember => _targetMember;

        /// <summary>
        /// Checks already loaded items first and fetches with Management load only when the id is
        /// not found there.
        /// </summary>
        public override bool Contains(CoreObjectIdentifier id)
        {
            lock (Locker)
            {
                return InternalItems.Contains(id) || FetchItems(DataObjectLoadType.Management).Contains(id);
            }
        }
        
        /// <summary>
        /// Item changes go through the collection's key-based Add and Remove; the plain list
        /// operations on this member always throw.
        /// </summary>
        public override void Add(ICoreObject obj) => throw new InvalidOperationException();

        public override bool Remove(ICoreObject obj) => throw new InvalidOperationException();

        public override void AddRange(IEnumerable<ICoreObject> collection) => throw new InvalidOperationException();

        public override void RemoveRange(IEnumerable<ICoreObject> collection) => throw new InvalidOperationException();

        public override void InnerClear() => throw new InvalidOperationException();

        /// <summary>
        /// Returns false, so no synchronization work runs on add.
        /// </summary>
        protected override bool AddSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
            => default; // Для ассоциативного класса синхронизация не требуется

        protected override bool RemoveSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
            => default; // Для ассоциативного класса синхронизация не требуется
        private CoreObjectIdentifierEx DirectMove(int oldIndex, int newIndex)
            => ((AssociationClassManyEndCollection)FetchItems(DataObjectLoadType.Management)).DirectMove(oldIndex, newIndex);

        #endregion


        /// <summary>
        /// Also marks the target member fetched, when one is set.
        /// </summary>
        public override void SetFetched()
        {
            base.SetFetched();
            TargetMember?.SetFetched();
        }

        

        /// <summary>
        /// Forwarded so the target's cached objects are rebuilt after the collection changes.
        /// </summary>
        public override void ResetCoreObjects()
        {
            base.ResetCoreObjects();
            ((ManyEndMember)TargetMember)?.ResetCoreObjects();
        }

        public override void ClearCoreObjects()
        {
            base.ClearCoreObjects();
            ((ManyEndMember)TargetMember)?.ClearCoreObjects();
        }

        /// <summary>
        /// Forwards the rights change to the target member after handling it here.
        /// </summary>
        public override void ItemsOnItemRightChanged()
        {
            base.ItemsOnItemRightChanged();
            TargetMember.ItemsOnItemRightChanged();
        }
        
    }
}
