using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction
{
    /// <summary>
    /// One nesting level of core-object changes: the changer data recorded in order, indexed by
    /// object and by member, written on commit, undone on rollback and folded into the parent on
    /// merge.
    /// </summary>
    internal class CoreObjectTransaction : RepositoryTransaction, ICoreObjectTransaction
    {
        private readonly List<BaseChangerData> _changers = new List<BaseChangerData>();
        private readonly object _locker = new object();
        private TransactionCommitHelper _commitHelper;

        public CoreObjectTransaction(CoreObjectTransactionManager manager, RepositoryTransaction parent = null)
            : base(manager, parent)
        {
            StartTime = DateTime.UtcNow;
        }

        public new CoreObjectTransactionManager Manager => (CoreObjectTransactionManager)base.Manager;

        public new CoreObjectTransaction Parent => (CoreObjectTransaction)base.Parent;

        public CoreObjectManager ObjectManager => Manager.ObjectManager;

        public DateTime StartTime { get; }

        public Dictionary<CoreObjectIdentifier, CreateObjectChangerData> CreateChangers { get; } = new();

        public Dictionary<CoreObjectIdentifier, DeleteObjectChangerData> DeleteChangers { get; } = new();

        public Dictionary<CoreObjectIdentifier, ModifyObjectChangerData> ModifyChangers { get; } = new();

        public Dictionary<DataObjectMemberKey, ManagedBag<ManyEndChangerData>> ManyEndChangers { get; } = new();

        public Dictionary<DataObjectMemberKey, ManagedBag<MemberChangerData>> MemberChangers { get; } = new();

        public ManagedDictionary<short, ManagedSet<int>> ModifiedRight { get; } = new ManagedDictionary<short, ManagedSet<int>>();

        /// <summary>
        /// A copy of every changer in the order recorded; the caller disposes it.
        /// </summary>
        public ManagedBag<BaseChangerData> AllChangers
        {
            get
            {
                lock (_locker)
                {
                    return _changers.ToManagedBag();
                }
            }
        }

        /// <summary>
        /// The members this level changed, each once.
        /// </summary>
        public ManagedBag<CoreObjectMember> AllModifiedMembers
        {
            get
            {
                lock (_locker)
                {
                    return _changers.OfType<MemberChangerData>().Select(t => t.Member).OfType<CoreObjectMember>()
                        .Distinct().ToManagedBag();
                }
            }
        }

        public override bool HasChanges
        {
            get
            {
                lock (_locker)
                {
                    return _changers.Count > 0 || ModifiedRight.Count > 0;
                }
            }
        }

        public TransactionSelectHelper GetSelector() => new TransactionSelectHelper(this);

        public Guid GetOwnerId() => ObjectManager.Owner?.Id ?? Guid.Empty;

        public bool PostCheckConflict() => false;

        public void AddChanger(BaseChangerData changer)
        {
            lock (_locker)
            {
                changer.Number = _changers.Count;
                _changers.Add(changer);
                Index(changer);
            }
        }

        private void Index(BaseChangerData changer)
        {
            switch (changer)
            {
                case CreateObjectChangerData create:
                    CreateChangers[create.Target] = create;
                    break;
                case DeleteObjectChangerData delete:
                    DeleteChangers[delete.Target] = delete;
                    break;
                case ModifyObjectChangerData modify:
                    ModifyChangers[modify.Target] = modify;
                    break;
                case ManyEndChangerData manyEnd:
                    {
                        var key = new DataObjectMemberKey(manyEnd.Target, manyEnd.Index);
                        if (!ManyEndChangers.TryGetValue(key, out var bag))
                        {
                            ManyEndChangers[key] = bag = new ManagedBag<ManyEndChangerData>();
                        }
                        bag.Add(manyEnd);
                        break;
                    }
                case MemberChangerData member:
                    {
                        var key = new DataObjectMemberKey(member.Target, member.Index);
                        if (!MemberChangers.TryGetValue(key, out var bag))
                        {
                            MemberChangers[key] = bag = new ManagedBag<MemberChangerData>();
                        }
                        bag.Add(member);
                        break;
                    }
            }
        }

        /// <summary>
        /// Replaces the recorded changers (after a merge) and rebuilds the indexes.
        /// </summary>
        public void SetChangers(IEnumerable<BaseChangerData> changers)
        {
            lock (_locker)
            {
                var list = changers.ToList();
                _changers.Clear();
                CreateChangers.Clear();
                DeleteChangers.Clear();
                ModifyChangers.Clear();
                ManyEndChangers.Clear();
                MemberChangers.Clear();
                foreach (var changer in list)
                {
                    changer.Number = _changers.Count;
                    _changers.Add(changer);
                    Index(changer);
                }
            }
        }

        public void WriteChangesRight(CoreObjectIdentifier identifier)
        {
            lock (_locker)
            {
                if (!ModifiedRight.TryGetValue(identifier.TypeId, out var objects))
                {
                    ModifiedRight[identifier.TypeId] = objects = new ManagedSet<int>();
                }
                objects.Add(identifier.ObjectId);
            }
        }

        public CoreObjectUpdatePackage ToUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode)
        {
            var package = new CoreObjectUpdatePackage(id, ownerId, sessionId, concurrencyMode);
            var body = new CoreObjectUpdatePackageBody();
            lock (_locker)
            {
                body.SetChangerDatas(_changers.ToList());
            }
            package.SetBody(body);
            return package;
        }

        protected override void CommitHandler(ITransactionScope scope)
        {
            if (!IsActive || !HasChanges)
            {
                return;
            }
            _commitHelper = new TransactionCommitHelper(this);
            _commitHelper.Commit(scope);
            // The objects take their committed states in Dispose, once the object space has put
            // the update package into the vault, so fetched collections are refreshed with it.
        }

        /// <summary>
        /// Brings the in-memory objects to their committed states; run after the database
        /// transaction has closed.
        /// </summary>
        public void UpdateObjectStatesAfterCommit()
        {
            _commitHelper?.UpdateObjectStatesAfterCommit();
            _commitHelper = null;
        }

        protected override void RollbackHandler()
        {
            using (var helper = new TransactionRollbackHelper(this))
            {
                helper.Rollback();
            }
            SetChangers(Array.Empty<BaseChangerData>());
            ModifiedRight.Clear();
        }

        protected override void Merge(IRepositoryTransaction transaction)
        {
            new TransactionMergeHelper(this).Merge((CoreObjectTransaction)transaction);
        }

        public override void Dispose()
        {
            UpdateObjectStatesAfterCommit();
        }
    }
}
