/*
 * Keeps an in-memory cache of member rights, keyed by subject, object class and object, and fills
 * it lazily through the mapper. Reads first check a per-subject set of class ids that have stored
 * rights and skip classes without any. Fetch flags make each subject/class or subject/object pair
 * load from storage only once. A member with no stored right resolves to a Right with all three
 * flags true. Writes update the cache, record the class id and pass the change to the transaction
 * manager. Public methods lock on the collection, and most private helpers run under that lock.
 */
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

internal class MemberRightRepository : Repository
{
    /// <summary>
    /// Shared cache of loaded rights, and also the lock object for every public read and write.
    /// </summary>
    private readonly MemberRightCollection _collection = [];
    /// <summary>
    /// Per-subject set of class ids (TypeId) known to have stored rights. It is filled on first
    /// request and extended by writes, and removals leave it unchanged.
    /// </summary>
    private readonly Dictionary<CoreObjectIdentifier, HashSet<short>> _rightClassIds = [];

    /// <summary>
    /// Typed view of the base mapper assigned in the constructor; the cast relies on that
    /// assignment.
    /// </summary>
    private MemberRightMapper Mapper => (MemberRightMapper)base.Mapper;
    private AccessControlTransactionManager TransactionManager => (AccessControlTransactionManager)base.TransactionManager;
    /// <summary>
    /// Records which subject/class and subject/object pairs were already loaded, so repeated reads
    /// don't query storage again.
    /// </summary>
    private FetchFlagHelper Flags { get; } = new FetchFlagHelper();

    public MemberRightRepository(AccessControlTransactionManager transactionManager, Orm.Interfaces.IDriver driver, AccessControlRepository accessControlRepository)
    {
        // StorageBuilder must be set before the mapper is built, because the mapper receives it.
        StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new MemberRightMapper(StorageBuilder, accessControlRepository);
        base.TransactionManager = transactionManager;
    }

    /// <summary>
    /// The first call per subject asks the mapper and caches the result, even an empty set, so a
    /// subject without rights is queried only once.
    /// </summary>
    private HashSet<short> GetRightClassIds(CoreObjectIdentifier subjectId)
    {
        if (_rightClassIds.TryGetValue(subjectId, out var set))
            return set;
        set = Mapper.GetClassesIdsForMemberRights(subjectId);
        _rightClassIds.Add(subjectId, set);
        return set;
    }

    /// <summary>
    /// Adding the class id after a write keeps later reads from skipping this class as if it had no
    /// rights.
    /// </summary>
    private void SetRightClassIds(CoreObjectIdentifier subjectId, short classId) => GetRightClassIds(subjectId).Add(classId);

    private bool ExistsRightForClass(CoreObjectIdentifier subjectId, short classId) => GetRightClassIds(subjectId).Contains(classId);

    /// <summary>
    /// Loads every class that has rights for the subject, then returns the cached class → object →
    /// member map, or an empty dictionary if nothing was stored.
    /// </summary>
    public Dictionary<short, Dictionary<int, Dictionary<string, Right>>> FetchMemberRights(CoreObjectIdentifier subjectId)
    {
        lock (_collection)
        {
            foreach (var classId in GetRightClassIds(subjectId))
                FetchMemberRights(subjectId, classId);
            return _collection.TryGetRightByClass(subjectId, out var right2) ? right2 : [];
        }
    }

    /// <summary>
    /// Bulk load of all rights into the cache, with the fetch flags updated by the mapper.
    /// </summary>
    public void FetchAll()
    {
        lock (_collection)
            Mapper.Fetch(_collection, Flags);
    }

    /// <summary>
    /// Loads all rights of one class for a subject at most once. An existing entry is refilled in
    /// place; a fresh dictionary is stored only if the mapper returned something, so empty results
    /// create no entry. The flag is set either way, so the query is not repeated.
    /// </summary>
    private Dictionary<int, Dictionary<string, Right>> FetchMemberRights(CoreObjectIdentifier subjectId, short classId)
    {
        if (ExistsRightForClass(subjectId, classId) && !Flags.IsFetching(subjectId, classId))
        {
            var isNotNull = true;
            if (!_collection.TryGetRightByObject(subjectId, classId, out var rights))
            {
                rights = [];
                isNotNull = false;
            }

            Mapper.Fetch(subjectId, classId, rights);
            if (!isNotNull && rights.Count > 0)
                _collection.AddRightByObject(subjectId, classId, rights);

            Flags.SetFetching(subjectId, classId);
        }

        // Reads back from the cache, so the caller gets the stored instance, or nothing when the
        // class has no rights.
        _collection.TryGetRightByObject(subjectId, classId, out var newRights);
        return newRights;
    }

    /// <summary>
    /// Same pattern as the class-level load, but for one object; the class check uses the object's
    /// TypeId.
    /// </summary>
    private Dictionary<string, Right>? FetchMemberRights(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        if (ExistsRightForClass(subjectId, objectId.TypeId) && !Flags.IsFetching(subjectId, objectId))
        {
            var isNotNull = true;
            if (!_collection.TryGetRightByMember(subjectId, objectId, out var rights))
            {
                rights = [];
                isNotNull = false;
            }

            Mapper.Fetch(subjectId, objectId, rights);
            if (!isNotNull && rights.Count > 0)
                _collection.AddRightByMember(subjectId, objectId, rights);

            Flags.SetFetching(subjectId, objectId);
        }

        _collection.TryGetRightByMember(subjectId, objectId, out var newRights);
        return newRights;
    }

    /// <summary>
    /// Batch load for several subjects on one object. Only subjects whose class has rights and that
    /// are not yet flagged are loaded. For example, if subjects with ids 5 and 7 are unloaded and
    /// the mapper returns {5: {"Name": r}}, subject 5 is cached and gets r in fetchCollection,
    /// while subject 7 is only flagged.
    /// </summary>
    private void FetchMemberRights(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, string memberName, Dictionary<CoreObjectIdentifier, Right> fetchCollection)
    {
        var identifiers = new List<CoreObjectIdentifier>();
        foreach (var item in subjectIds)
        {
            if (!ExistsRightForClass(item, objectId.TypeId))
                continue;
            if (!Flags.IsFetching(item, objectId))
                identifiers.Add(item);
        }

        // Nothing left to load, so fetchCollection is left as the caller filled it.
        if (identifiers.Count == 0)
            return;

        var rightCollectionnew = new Dictionary<int, Dictionary<string, Right>>();
        Mapper.Fetch(subjectIds, objectId, rightCollectionnew);
        foreach (var item in identifiers)
        {
            // Results are keyed by the subject's ObjectId alone, so subjects in one batch are told
            // apart only by that number.
            if (rightCollectionnew.TryGetValue(item.ObjectId, out var rights))
            {
                _collection.AddRightByMember(item, objectId, rights);
                if (rights.TryGetValue(memberName, out var right))
                    fetchCollection.Add(item, right);
            }
            // Flagged even when no rights came back, so an empty subject is not fetched again for
            // this object.
            Flags.SetFetching(item, objectId);
        }
    }

    /// <summary>
    /// Builds RightInfo entries for one subject across several objects of the same class. A subject
    /// with no rights in the class adds nothing. When the class is already loaded, no mapper call
    /// is made and every object gets an entry.
    /// </summary>
    private void FetchMemberRights(CoreObjectIdentifier subjectId, short classId, List<CoreObjectIdentifier> identifiers, string memberName, ref Dictionary<CoreObjectIdentifier, List<RightInfo>> rightsCollection)
    {
        if (!ExistsRightForClass(subjectId, classId))
            return;

        bool isNotNull = true;
        if (!_collection.TryGetRightByObject(subjectId, classId, out var rightCollection))
        {
            rightCollection = [];
            isNotNull = false;
        }

        if (Flags.IsFetching(subjectId, classId) == false)
        {
            Mapper.Fetch(subjectId, classId, identifiers, rightCollection);
            // An empty result flags each object and returns early, so these objects get no
            // RightInfo at all, not even the all-true default.
            if (rightCollection.Count == 0)
            {
                foreach (var item in identifiers)
                    Flags.SetFetching(subjectId, item);
                return;
            }

            if (!isNotNull)
                _collection.AddRightByObject(subjectId, classId, rightCollection);
        }

        foreach (var item in identifiers)
        {
            Flags.SetFetching(subjectId, item);
            if (!_collection.TryGetRight(subjectId, item, memberName, out var right))
                right = new Right(true, true, true);
            if (!rightsCollection.TryGetValue(item, out var infoList))
            {
                infoList = [];
                rightsCollection.Add(item, infoList);
            }
            infoList.Add(new(subjectId, item, memberName, right));
        }
    }

    /// <summary>
    /// Returns the rights of all subjects on one object, loading them first only when isFetch is
    /// set; the result can be null.
    /// </summary>
    private Dictionary<CoreObjectIdentifier, Dictionary<string, Right>>? FetchMemberRights(CoreObjectIdentifier objectId, bool isFetch)
    {
        if (isFetch)
            Mapper.Fetch(objectId, _collection, Flags);
        return _collection.GetRights(objectId);
    }

    /// <summary>
    /// Goes to storage only when this pair is unloaded and the object allows fetching; otherwise it
    /// reads whatever is already cached.
    /// </summary>
    private Dictionary<string, Right>? GetMemberRights(CoreObjectIdentifier subjectId, IAccessControlObject obj)
    {
        Dictionary<string, Right>? memberRights = null;
        if (!Flags.IsFetching(subjectId, obj.Identifier)
            && obj.CanFetch())
            memberRights = FetchMemberRights(subjectId, obj.Identifier);

        if (memberRights == null)
            _collection.TryGetRightByMember(subjectId, obj.Identifier, out memberRights);
        return memberRights;
    }

    /// <summary>
    /// The class check comes first, so subjects without rights in this class never touch storage.
    /// Every miss yields an all-true Right.
    /// </summary>
    public Right GetMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        lock (_collection)
        {
            if (!ExistsRightForClass(subjectId, objectId.TypeId))
                return new Right(true, true, true);

            var rights = FetchMemberRights(subjectId, objectId);
            if (rights == null || rights.Count == 0)
                return new Right(true, true, true);
            if (rights.TryGetValue(memberName, out var right))
                return right;
            return new Right(true, true, true);
        }
    }

    /// <summary>
    /// Same defaults as the overload above, but loading honours the object's CanFetch through
    /// GetMemberRights.
    /// </summary>
    public Right GetMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName)
    {
        lock (_collection)
        {
            var rights = GetMemberRights(subjectId, obj);
            if (rights == null || rights.Count == 0)
                return new Right(true, true, true);
            if (rights.TryGetValue(memberName, out var right))
                return right;
            return new Right(true, true, true);
        }
    }

    /// <summary>
    /// Subjects without a stored right for the member are left out rather than defaulted.
    /// Dictionary.Add throws if the same subject appears twice.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId, string memberName)
    {
        Dictionary<CoreObjectIdentifier, Right> rightCollection = [];
        lock (_collection)
        {
            foreach (var subject in subjects)
            {
                var subjectId = CoreObjectIdentifier.Create(subject);
                var rights = FetchMemberRights(subjectId, objectId);
                if (rights != null && rights.TryGetValue(memberName, out var right))
                    rightCollection.Add(subjectId, right);
            }
        }
        return rightCollection;
    }

    public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj, string memberName)
    {
        Dictionary<CoreObjectIdentifier, Right> rightCollection = [];
        lock (_collection)
        {
            // A single subject goes through the per-object path and always gets an entry, using
            // the all-true default when nothing is stored.
            if (subjects.Count == 1)
            {
                var subjectId = CoreObjectIdentifier.Create(subjects[0]);
                var right = GetMemberRight(subjectId, obj, memberName);
                rightCollection.Add(subjectId, right);
            }
            else
            {
                // Cached hits are added directly; misses are collected for one batch load, but
                // only when the object can fetch. Otherwise the subject is omitted.
                List<CoreObjectIdentifier> subjectIds = new(subjects.Count);
                foreach (var item in subjects)
                {
                    var subjectId = CoreObjectIdentifier.Create(item);
                    if (_collection.TryGetRightByMember(subjectId, obj.Identifier, out var rights))
                    {
                        if (rights.TryGetValue(memberName, out var right))
                            rightCollection.Add(subjectId, right);
                        else if (obj.CanFetch())
                            subjectIds.Add(subjectId);
                    }
                    else if (obj.CanFetch())
                        subjectIds.Add(subjectId);
                }
                if (subjectIds.Count > 0)
                    FetchMemberRights(subjectIds, obj.Identifier, memberName, rightCollection);
            }
        }
        return rightCollection;
    }

    public Dictionary<CoreObjectIdentifier, List<RightInfo>> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName)
    {
        Dictionary<CoreObjectIdentifier, List<RightInfo>> rightsCollection = [];

        // Identifiers are grouped by class, and the lock is taken per subject/group pair, so other
        // threads can interleave between pairs. For example, ids (3,10), (3,11) and (4,20) with
        // two subjects give four calls.
        var groups = identifiers.GroupBy(i => i.TypeId);
        foreach (var group in groups)
            foreach (var subject in subjects)
                lock (_collection)
                    FetchMemberRights(CoreObjectIdentifier.Create(subject), group.Key, [.. group], memberName, ref rightsCollection);

        return rightsCollection;
    }

    /// <summary>
    /// Returns Change when the member already exists, replacing it only if Value differs. Otherwise
    /// it returns Creating and adds the object's member map if needed. For example, an empty
    /// collection plus "Name" creates {ObjectId: {"Name": right}}.
    /// </summary>
    private static RepositoryTransactionAction SetMemberRight(Dictionary<int, Dictionary<string, Right>> collection, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        if (collection.TryGetValue(objectId.ObjectId, out var memberRight))
        {
            if (memberRight.TryGetValue(memberName, out var rightOld))
            {
                if (rightOld.Value != right.Value)
                    memberRight[memberName] = right;
                return RepositoryTransactionAction.Change;
            }
        }
        else
        {
            memberRight = [];
            collection.Add(objectId.ObjectId, memberRight);
        }

        memberRight.Add(memberName, right);
        return RepositoryTransactionAction.Creating;
    }

    public RepositoryTransactionAction SetMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        lock (_collection)
        {
            // Creates the class map directly without loading stored rights first.
            var rightByObject = _collection.CreateRightByObject(subjectId, objectId.TypeId);
            SetRightClassIds(subjectId, objectId.TypeId);
            return SetMemberRight(rightByObject, objectId, memberName, right);
        }
    }

    /// <summary>
    /// When fetchable, the class is loaded first, so the write lands in the cached dictionary and a
    /// stored member is reported as Change rather than Creating.
    /// </summary>
    private RepositoryTransactionAction SetMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName, Right right)
    {
        Dictionary<int, Dictionary<string, Right>> rightCollection;
        if (obj.CanFetch())
            rightCollection = FetchMemberRights(subjectId, obj.TypeId) ?? _collection.CreateRightByObject(subjectId, obj.TypeId);
        else
            rightCollection = _collection.CreateRightByObject(subjectId, obj.TypeId);
        SetRightClassIds(subjectId, obj.TypeId);
        return SetMemberRight(rightCollection, obj.Identifier, memberName, right);
    }

    public void SetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName, Right right)
    {
        ArgumentNullException.ThrowIfNull(subject, nameof(subject));
        var subjectId = CoreObjectIdentifier.Create(subject);
        lock (_collection)
        {
            var transactionAction = SetMemberRight(subjectId, obj, memberName, right);
            // The transaction record is written under the same lock as the cache change, so the
            // two stay in step.
            TransactionManager.WriteChangeMemberRight(transactionAction, subjectId, obj.Identifier, memberName, right);
        }
    }

    public void RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName)
    {
        ArgumentNullException.ThrowIfNull(subject, nameof(subject));
        var subjectId = CoreObjectIdentifier.Create(subject);
        lock (_collection)
        {
            // A Deleting record is written only when a right existed and was removed, and it
            // carries the old right.
            if (RemoveMemberRight(subjectId, obj, memberName, out Right right))
                TransactionManager.WriteChangeMemberRight(RepositoryTransactionAction.Deleting, subjectId, obj.Identifier, memberName, right);
        }
    }

    private void RemoveMemberRights(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        lock (_collection)
            _collection.Remove(subjectId, objectId);
    }

    public bool RemoveMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        lock (_collection)
            return _collection.Remove(subjectId, objectId, memberName);
    }

    private bool RemoveMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName, out Right right)
    {
        // Loading the class first makes stored rights visible. TryGetRight supplies the old value
        // before Remove runs, and the && skips Remove when nothing is found.
        if (obj.CanFetch())
            FetchMemberRights(subjectId, obj.TypeId);
        return _collection.TryGetRight(subjectId, obj.Identifier, memberName, out right) && _collection.Remove(subjectId, obj.Identifier, memberName);
    }

    public void RemoveMemberRights(IAccessControlObject obj)
    {
        var objectId = obj.Identifier;
        lock (_collection)
        {
            // Collects every subject's rights on the object, loading them first only if the object
            // can fetch.
            var rights = FetchMemberRights(objectId, obj.CanFetch());
            foreach (var (subjectId, members) in rights)
                foreach (var item in members)
                {
                    RemoveMemberRights(subjectId, objectId);
                    // Each removed member produces its own Deleting record with its previous
                    // right.
                    TransactionManager.WriteChangeMemberRight(RepositoryTransactionAction.Deleting, subjectId, objectId, item.Key, item.Value);
                }
        }
    }

    #region TranactionWriter

    /// <summary>
    /// These pass collections straight to the mapper within the given scope, without touching the
    /// cache or taking the lock.
    /// </summary>
    public void Insert(ITransactionScope scope, MemberRightCollection collection) => Mapper.Insert(scope, collection);
    public void Update(ITransactionScope scope, MemberRightCollection collection) => Mapper.Update(scope, collection);
    public void Delete(ITransactionScope scope, MemberRightCollection collection) => Mapper.Delete(scope, collection);
    public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection) => Mapper.Delete(scope, collection);

    #endregion
}
