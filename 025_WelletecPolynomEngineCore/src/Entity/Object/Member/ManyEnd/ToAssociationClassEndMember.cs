/*
 * Models the end of a many-to-many link that points at association class objects; its contents are
 * read-only and are filled only by fetching. Fetch first loads the linked target many-to-many
 * member, then asks the manager to load the association class objects for the owner into this
 * member, and finally recalculates rights. Every mutating call throws InvalidOperationException
 * and both synchronization hooks report no change, so reordering goes through the target member,
 * as Move does.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
    internal class ToAssociationClassEndMember : ManyEndMember
    {
        /// <summary>
        /// Set through SetTargetMember; while it is null, NeedFetchToTarget reports false.
        /// </summary>
        private IManyToManyEndMember _targetMember;

        public ToAssociationClassEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo) : base(owner, typeInfo)
        {
        }

        public void SetTargetMember(IManyToManyEndMember targetMember)
        {
            _targetMember = targetMember;
        }

        /// <summary>
        /// Resolves the owner's many end named by SourceEnd in the association class info. When no
        /// association class is configured it throws InvalidOperationException, which
        /// Global.ExceptionHandler handles like any other failure here.
        /// </summary>
        private IManyEndMember SourceMember 
        {
            get
            {
                lock (Locker)
                {
                    try
                    {
                        if (TypeInfo.AssociationClassInfo?.AssociationClass == null)
                        {
                            throw new System.InvalidOperationException();
                        }

                        return ((CoreObject)Owner).GetManyEndMember(TypeInfo.AssociationClassInfo.SourceEnd);
                    }
                    catch (System.Exception e) 
                    {
                        throw Global.ExceptionHandler(e);
                    }
                }
            }
        }


        public override ICoreObjectCollectionPrivate InternalItems
        {
            get
            {
                lock (Locker)
                {
                    // Created lazily under the lock, so only one collection exists and the
                    // ItemRightChanged handler is attached once.
                    if (Items == null)
                    {
                        Items = new ToAssociationClassCollection(Manager, this);
                        Items.ItemRightChanged += ItemsOnItemRightChanged;
                    }

                    return Items;
                }
            }
        }

        /// <summary>
        /// Признак того, что должна быть сделана выборка в базу для определения состава данной коллекции
        /// </summary>
        public override bool NeedFetch
        {
            // A fetch is needed while either direction still needs one.
            get { return NeedFetchToTarget || NeedFetchToSource; }
        }

        protected override bool NeedFetchToTarget
        {
            get { return base.NeedFetchToTarget && _targetMember != null; }
            set
            {
                base.NeedFetchToTarget = value;
            }
        }

        protected override bool NeedFetchToSource
        {
            // The source direction counts only for cyclic hierarchies; the && chain stops before
            // evaluating SourceMember otherwise, so its exception can arise only when both earlier
            // checks pass.
            get { return base.NeedFetchToSource && TypeInfo.AssociationClassInfo.IsCyclicHierarchy && SourceMember != null; }
            set
            {
                base.NeedFetchToSource = value;
            }
        }

        public override void SetFetched()
        {
            base.SetFetched();
            // Also clears the source flag, which goes through the override setter to the base
            // flag.
            NeedFetchToSource = false;
        }

        /// <summary>
        /// Производит выборку состава коллекции в зависимости от типа загрузки
        /// </summary>
        /// <param name="loadType">Тип загрузки</param>
        internal override void Fetch(DataObjectLoadType loadType = DataObjectLoadType.Default)
        {
            try
            {
                lock (Locker)
                {
                    // Returns quietly when nothing is pending or AccessRead is false.
                    if (!NeedFetch || !AccessRead)
                    {
                        return;
                    }

                    // A transient owner is marked fetched without touching the repository.
                    if (Owner.IsTransient)
                    {
                        SetFetched();
                        return;
                    }

                    if (!CanFetchItem())
                    {
                        return;
                    }

                    // The repository read lock covers both fetches and is released in finally even
                    // when either throws. The target member is fetched before the association
                    // class objects are loaded with the target's association end.
                    Manager.Repository.DataCollectionEnterReadLock();
                    try
                    {
                        ((ManyToManyEndMember)TargetMember).Fetch(loadType);
                        Manager.FetchAssociationClassObjects(Owner, TypeInfo, _targetMember.TypeInfo, _targetMember.TypeInfo.AssociationEnd, this, loadType);
                        SetFetched();
                    }
                    finally
                    {
                        Manager.Repository.DataCollectionExitReadLock();
                    }

                    // Rights are recalculated after the read lock is released, over the items'
                    // source for the same load type.
                    Manager.CalculateRightObjects(InternalItems.GetSource(loadType));
                }
            }
            catch (System.Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Reordering is delegated to the target member after CheckChangeValue, so ordering lives
        /// on the target side.
        /// </summary>
        public override ICoreObject Move(int oldIndex, int newIndex)
        {
            CheckChangeValue();

            lock (Locker)
            {
                return _targetMember.Move(oldIndex, newIndex);
            }
        }

        public IManyEndMember TargetMember => _targetMember;

        public override bool Contains(CoreObjectIdentifier id)
        {
            lock (Locker)
            {
                // Looks in the loaded items first and only then consults GetItems with the
                // FromCache load type; ContainsKey does the same.
                return InternalItems.Contains(id) || GetItems(true, DataObjectLoadType.FromCache).Contains(id);
            }
        }

        public override bool ContainsKey(CoreObjectIdentifier key)
        {
            lock (Locker)
            {
                return InternalItems.ContainsKey(key) || GetItems(true, DataObjectLoadType.FromCache).ContainsKey(key);
            }
        }

        /// <summary>
        /// Contents change only through fetching, so this mutator and every other one below throw
        /// InvalidOperationException.
        /// </summary>
        public override void Add(ICoreObject obj)
        {
            throw new System.InvalidOperationException();
        }

        public override bool Remove(ICoreObject obj)
        {
            throw new System.InvalidOperationException();
        }

        public override void AddRange(IEnumerable<ICoreObject> collection)
        {
            throw new System.InvalidOperationException();
        }

        public override void RemoveRange(IReadOnlyCollection<ICoreObject> collection)
        {
            throw new System.InvalidOperationException();
        }

        public override void Clear()
        {
            throw new System.InvalidOperationException();
        }

        public override ICoreObject GetIfExists(ICoreObject obj)
        {
            throw new System.InvalidOperationException();
        }

        public override ICoreObject Ensure(ICoreObject obj)
        {
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Both synchronization hooks do nothing and return false, leaving the contents to Fetch.
        /// </summary>
        protected override bool AddSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
        {
            return false;
        }

        protected override bool RemoveSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
        {
            return false;
        }
    }
}
