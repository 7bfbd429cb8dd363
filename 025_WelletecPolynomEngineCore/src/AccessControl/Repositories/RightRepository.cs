/*
 * Keeps an in-memory cache of access rights, keyed by subject and object, and loads it lazily from
 * storage through RightMapper. Reads check the cache first. They ask the mapper only when the
 * subject is known to hold rights on the object's class and FetchFlagHelper has not yet marked
 * that pair as loaded; otherwise they fall back to a Right built with three true flags. Writes
 * change the cache under a lock on the collection and report a RepositoryTransactionAction to the
 * transaction manager. Insert, Update and Delete push whole collections to storage within a
 * caller-supplied transaction scope.
 */
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Ado;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

internal class RightRepository : Repository
{
    /// <summary>
    /// Shared cache of loaded rights. The public methods take lock (_collection) before touching
    /// it, and because C# locks are reentrant, locked methods can call other locking methods here.
    /// </summary>
    private readonly RightCollection _collection = new();
    /// <summary>
    /// Per-subject set of class ids on which the subject holds rights, loaded from the mapper on
    /// first request and kept afterwards. HasRight uses it to skip storage queries for classes
    /// where the subject has no rights.
    /// </summary>
    private readonly Dictionary<CoreObjectIdentifier, HashSet<short>> _rightClassIds = [];

    /// <summary>
    /// Records which subject/class and subject/object pairs have already been loaded, so repeated
    /// reads do not query storage again.
    /// </summary>
    public FetchFlagHelper Flags { get; } = new();

    public RightRepository(AccessControlTransactionManager transactionManager, IDriver driver, AccessControlRepository accessControlRepository)
    {
        // Sets the base properties; the private Mapper and TransactionManager properties below
        // cast them back to these concrete types.
        StorageBuilder = new AccessControlStorageBuilder(driver);
        Mapper = new RightMapper(StorageBuilder, accessControlRepository);
        TransactionManager = transactionManager;
    }

    private RightMapper Mapper => (RightMapper)base.Mapper;

    private AccessControlTransactionManager TransactionManager => (AccessControlTransactionManager)base.TransactionManager;

    /// <summary>
    /// Loads the whole class of the object's type for each subject, then picks the object's entry.
    /// Subjects with no entry are left out rather than given a default, and a subject listed twice
    /// makes Add throw.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Right> GetRights(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId)
    {
        var rights = new Dictionary<CoreObjectIdentifier, Right>();

        foreach (var subject in subjects)
        {
            var subjectId = CoreObjectIdentifier.Create(subject);
            var fetchCollection = Fetch(subjectId, objectId.TypeId);

            if (fetchCollection.TryGetValue(objectId.ObjectId, out var right))
            {
                rights.Add(subjectId, right);
            }
        }

        return rights;
    }

    private HashSet<short> GetRightClassIds(CoreObjectIdentifier subjectId)
    {
        if (_rightClassIds.TryGetValue(subjectId, out var value))
        {
            return value;
        }

        // On a miss the mapper result is cached for the subject, so later additions must go
        // through SetRightClassIds to stay visible to HasRight.
        value = Mapper.GetClassesIdsForRights(subjectId);
        _rightClassIds.Add(subjectId, value);

        return value;
    }

    private void SetRightClassIds(CoreObjectIdentifier subjectId, short classId)
    {
        // Called when a non-auto right is created, so HasRight answers true for that class without
        // reloading.
        GetRightClassIds(subjectId).Add(classId);
    }

    private bool HasRight(CoreObjectIdentifier subjectId, short classId)
    {
        return GetRightClassIds(subjectId).Contains(classId);
    }

    public void FetchAll()
    {
        lock (_collection)
        {
            Mapper.Fetch(_collection, Flags);
        }
    }

    private void FetchRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, out Right right)
    {
        // Default result: a Right with all three flags true. The caller also gets it when the
        // subject has no rights on the class or the pair was already fetched.
        right = new Right(true, true, true);

        if (!HasRight(subjectId, objectId.TypeId) || Flags.IsFetching(subjectId, objectId))
        {
            return;
        }

        // The out value replaces the default, and the pair is then marked so the next call relies
        // on the cache only.
        Mapper.Fetch(subjectId, objectId, _collection, out right);
        Flags.SetFetching(subjectId, objectId);
    }

    private void Fetch(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, Dictionary<CoreObjectIdentifier, Right> fetchCollection)
    {
        if (subjectIds.Count == 0)
        {
            return;
        }

        // Keeps only subjects that hold rights on the object's class and have not yet been fetched
        // for this object.
        var subjects = subjectIds.Where(subjectId => HasRight(subjectId, objectId.TypeId))
            .Where(subjectId => !Flags.IsFetching(subjectId, objectId))
            .ToList();

        var count = subjects.Count;

        // Fewer than five subjects are fetched one at a time; five or more go in one batched
        // mapper call. For example, three remaining subjects give three single fetches, while
        // seven give one batch that fills fetchCollection itself.
        if (count < 5)
        {
            if (count == 0)
            {
                return;
            }

            foreach (var subjectId in subjects)
            {
                Mapper.Fetch(subjectId, objectId, _collection, out var right);
                // Marks the pair with the class id and object so the filter above skips this
                // subject next time.
                Flags.SetFetching(subjectId, (int)objectId.TypeId, objectId);
                fetchCollection.Add(subjectId, right);
            }

            return;
        }

        Mapper.Fetch(subjects, objectId, _collection, Flags, ref fetchCollection);
    }

    /// <summary>
    /// Loads every class the subject has rights on that is not yet marked, then returns the
    /// subject's cached rights keyed by class id and then by object id.
    /// </summary>
    public Dictionary<short, Dictionary<int, Right>> Fetch(CoreObjectIdentifier subjectId)
    {
        lock (_collection)
        {
            foreach (var classId in GetRightClassIds(subjectId).Where(classId => !Flags.IsFetching(subjectId, classId)))
            {
                Mapper.Fetch(subjectId, classId, _collection, Flags);
                Flags.SetFetching(subjectId, classId);
            }

            return _collection.GetRightsBySubject(subjectId);
        }
    }

    private IDictionary<int, Right> Fetch(CoreObjectIdentifier subjectId, short classId)
    {
        lock (_collection)
        {
            // If the subject has no rights on the class, or the class is already loaded, the
            // mapper is not asked and only what is already cached is returned.
            if (HasRight(subjectId, classId) && !Flags.IsFetching(subjectId, classId))
            {
                Mapper.Fetch(subjectId, classId, _collection, Flags);
                Flags.SetFetching(subjectId, classId);
            }

            return _collection.GetRights(subjectId, classId);
        }
    }

    /// <summary>
    /// Called from Remove(obj) inside the lock. When isFetch is false, only rights already in the
    /// cache for the object are returned.
    /// </summary>
    private Dictionary<CoreObjectIdentifier, Right> Fetch(CoreObjectIdentifier objectId, bool isFetch)
    {
        if (isFetch)
        {
            Mapper.Fetch(objectId, _collection, Flags);
        }

        return _collection.GetRights(objectId);
    }

    /// <summary>
    /// Reads the cache only and never triggers a load, returning the all-true default when the
    /// object has no cached entry. The lookup on the returned dictionary runs after the lock is
    /// released.
    /// </summary>
    public Right GetInternalRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        IDictionary<int, Right> collection;

        lock (_collection)
        {
            collection = _collection.GetRights(subjectId, objectId.TypeId);
        }

        return !collection.TryGetValue(objectId.ObjectId, out var right)
            ? new Right(true, true, true)
            : right;
    }

    public Right GetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        lock (_collection)
        {
            // A cache hit returns immediately; otherwise FetchRight decides whether storage is
            // asked.
            if (_collection.TryGetRight(subjectId, objectId, out var right))
            {
                return right;
            }

            FetchRight(subjectId, objectId, out right);

            return right;
        }
    }

    public Right GetRight(CoreObjectIdentifier subjectId, IAccessControlObject obj)
    {
        lock (_collection)
        {
            if (_collection.TryGetRight(subjectId, obj.Identifier, out var right))
            {
                return right;
            }

            // Objects that cannot be fetched never cause a storage query and get the all-true
            // default.
            if (obj.CanFetch())
            {
                FetchRight(subjectId, obj.Identifier, out right);
            }
            else
            {
                right = new Right(true, true, true);
            }

            return right;
        }
    }

    /// <summary>
    /// Возвращает права объекта для объектов прав
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Right> GetRights(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj)
    {
        var rights = new Dictionary<CoreObjectIdentifier, Right>();

        // A single subject goes through GetRight and always gets an entry, default included. With
        // several subjects, some may be left out: those neither cached nor fetchable, or those
        // filtered out before loading.
        if (subjects.Count == 1)
        {
            var subjectId = CoreObjectIdentifier.Create(subjects[0]);
            var right = GetRight(subjectId, obj);

            rights.Add(subjectId, right);
        }
        else
        {
            lock (_collection)
            {
                var fetchSubjectIds = new List<CoreObjectIdentifier>();

                foreach (var subject in subjects)
                {
                    var subjectId = CoreObjectIdentifier.Create(subject);

                    if (_collection.TryGetRight(subjectId, obj.Identifier, out var right))
                    {
                        rights.Add(subjectId, right);
                    }
                    else if (obj.CanFetch())
                    {
                        fetchSubjectIds.Add(subjectId);
                    }
                }

                // Subjects missing from the cache are loaded together, so one batch can replace
                // many single queries.
                Fetch(fetchSubjectIds, obj.Identifier, rights);
            }
        }

        return rights;
    }

    /// <summary>
    /// The result is keyed by object, then by subject. Each pair goes through GetRight, so a
    /// missing right becomes the all-true default and may trigger a load.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> GetRights(IList<IAccessControlSubject> subjects, List<CoreObjectIdentifier> objectIds)
    {
        var rights = new Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>>();

        foreach (var objectId in objectIds)
        {
            var rightInfo = new Dictionary<CoreObjectIdentifier, RightInfo>();

            foreach (var subject in subjects)
            {
                var subjectId = CoreObjectIdentifier.Create(subject);
                var right = GetRight(subjectId, objectId);
                rightInfo.Add(subjectId, new RightInfo(subjectId, objectId, right));
            }

            rights.Add(objectId, rightInfo);
        }

        return rights;
    }

    /// <summary>
    /// Устанавливает право субъекту на объект
    /// </summary>
    public RepositoryTransactionAction SetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
    {
        lock (_collection)
        {
            // Traced cases: a cached non-auto right gives Change. A cached auto right replaced by
            // an auto right with a different Value gives InsteadInheritance. A cached auto right
            // replaced by a non-auto right, or by an auto right with the same Value, gives None.
            // In every case the new right is stored.
            if (_collection.TryGetRight(subjectId, objectId, out var rightFromRepository))
            {
                if (!rightFromRepository.IsAuto)
                {
                    _collection.ReplaceOrAdd(subjectId, objectId, right);
                    return RepositoryTransactionAction.Change;
                }

                if (right.IsAuto && rightFromRepository.Value != right.Value)
                {
                    _collection.ReplaceOrAdd(subjectId, objectId, right);
                    return RepositoryTransactionAction.InsteadInheritance;
                }

                _collection.ReplaceOrAdd(subjectId, objectId, right);
                return RepositoryTransactionAction.None;
            }

            if (!right.IsAuto)
            {
                // Recording the class id keeps HasRight true for this class, so later reads look
                // this right up.
                SetRightClassIds(subjectId, objectId.TypeId);
                _collection.Add(subjectId, objectId, right);
                return RepositoryTransactionAction.Creating;
            }

            _collection.Add(subjectId, objectId, right);
            // An auto right that was not cached is added and reported as Nothing.
            return RepositoryTransactionAction.None;
        }
    }

    /// <summary>
    /// Устанавливает право субъекту доступа на объект
    /// </summary>
    public void SetRight(IAccessControlSubject subject, IAccessControlObject obj, Right right)
    {
        ArgumentNullException.ThrowIfNull(subject, nameof(subject));

        var subjectId = CoreObjectIdentifier.Create(subject);

        lock (_collection)
        {
            // The action is written to the transaction manager while the lock is still held, so no
            // other locked call can change the cache between the change and its record.
            var action = SetRight(subjectId, obj, right);
            TransactionManager.WriteChangeRight(action, subjectId, obj.Identifier, right);
        }
    }

    /// <summary>
    /// Удаляет право субъекта на объект
    /// </summary>
    public void Remove(IAccessControlSubject subject, IAccessControlObject obj)
    {
        ArgumentNullException.ThrowIfNull(subject, nameof(subject));

        var subjectId = CoreObjectIdentifier.Create(subject);

        lock (_collection)
        {
            // Deleting is written only when the right was found in the cache and then removed.
            if (Remove(subjectId, obj, out var right))
            {
                TransactionManager.WriteChangeRight(RepositoryTransactionAction.Deleting, subjectId, obj.Identifier, right);
            }
        }
    }

    private RepositoryTransactionAction SetRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, Right right)
    {
        // For fetchable objects, loading the subject's rights on the object's class first lets
        // TryGetRight see stored rights, so the returned action reflects storage and not just what
        // happened to be cached.
        if (obj.CanFetch())
        {
            Fetch(subjectId, obj.TypeId);
        }

        return SetRight(subjectId, obj.Identifier, right);
    }

    public bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        lock (_collection)
        {
            return _collection.Remove(subjectId, objectId);
        }
    }

    private bool Remove(CoreObjectIdentifier subjectId, IAccessControlObject obj, out Right right)
    {
        if (obj.CanFetch())
        {
            // Same preload as in SetRight, so a stored right that was not yet cached can still be
            // found and removed.
            Fetch(subjectId, obj.TypeId);
        }

        return _collection.TryGetRight(subjectId, obj.Identifier, out right) &&
               _collection.Remove(subjectId, obj.Identifier);
    }

    public void Remove(IAccessControlObject obj)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));

        lock (_collection)
        {
            // Every subject's right on the object is removed from the cache, and each removal is
            // written as Deleting together with the right it had.
            var subjectRights = Fetch(obj.Identifier, obj.CanFetch());
            foreach (var (subjectId, right) in subjectRights)
            {
                var objectId = obj.Identifier;
                Remove(subjectId, obj.Identifier);
                TransactionManager.WriteChangeRight(RepositoryTransactionAction.Deleting, subjectId, objectId, right);
            }
        }
    }

    public void Insert(ITransactionScope scope, RightCollection collection)
    {
        // Insert, Update and Delete only hand the collection to the mapper within the caller's
        // scope and leave the cache untouched.
        Mapper.Insert(scope, collection);
    }

    public void Update(ITransactionScope scope, RightCollection collection)
    {
        Mapper.Update(scope, collection);
    }

    /// <summary>
    /// Удаляет записи с правами для удаляемого объекта
    /// </summary>
    public void Delete(ITransactionScope scope, RightCollection collection)
    {
        Mapper.Delete(scope, collection);
    }

    /// <summary>
    /// Удаляет записи без проверки существования прав у объекта
    /// </summary>
    public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
    {
        Mapper.Delete(scope, deletedObjects);
    }
}
