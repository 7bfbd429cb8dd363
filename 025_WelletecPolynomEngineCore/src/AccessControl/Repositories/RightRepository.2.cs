/*
 * Caches access rights per subject and object in memory and loads them lazily from storage through
 * the mapper. A per-subject set of class ids says which classes hold stored rights, and fetch
 * flags record which subject and object or subject and class pairs are already loaded, so storage
 * is only asked when a right can exist and has not been read yet. Reads look in the cache first
 * and fall back to a full right (all three flags true) when nothing is stored. Changes update the
 * cache and report an action that is written to the transaction manager. Insert, Update and Delete
 * hand persistence to the mapper.
 */
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories
{
    class RightRepository : Repository
    {
        /// <summary>
        /// Tracks which subject and object or subject and class pairs have already been loaded, so
        /// each is read from storage once while its flag stays set. It is public and also handed to
        /// the mapper, which can set flags itself during bulk loads.
        /// </summary>
        public FetchFlagHelper Flags { get; } = new();

        /// <summary>
        /// The storage builder is created first because the mapper's constructor receives it.
        /// </summary>
        public RightRepository(AccessControlTransactionManager transactionManager, IDriver driver, AccessControlRepository accessControlRepository)
        {
            StorageBuilder = new AccessControlStorageBuilder(driver);

            base.Mapper = new Mappers.RightMapper(StorageBuilder, accessControlRepository);

            base.TransactionManager = transactionManager;
        }

        private Mappers.RightMapper Mapper => (Mappers.RightMapper)base.Mapper;

        private AccessControlTransactionManager TransactionManager => (AccessControlTransactionManager)base.TransactionManager;

        /// <summary>
        /// Shared cache of loaded rights and the lock object for every public method here; the
        /// private fetch helpers rely on their callers holding it.
        /// </summary>
        private readonly Collection.RightCollection _collection = new();

        /// <summary>
        /// For each subject, the class ids where it holds stored rights. Filled lazily from the
        /// mapper and extended when a non-auto right is added, so lookups in classes with no stored
        /// rights skip storage.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, HashSet<short>> _rightClassIds = [];

        /// <summary>
        /// For each subject, loads its rights for the object's class and keeps only subjects with
        /// an entry for this object id; others get no entry, not a default. If two subjects yield
        /// equal identifiers, Dictionary.Add throws.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId)
        {
            var result = new Dictionary<CoreObjectIdentifier, Right>();

            foreach (var subject in subjects)
            {
                var subjectId = CoreObjectIdentifier.Create(subject);

                if (Fetch(subjectId, objectId.TypeId)
                    .TryGetValue(objectId.ObjectId, out var right))
                {
                    result.Add(subjectId, right);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the cached set itself, not a copy, so SetRightClassIds adding to it changes the
        /// cache. The first call per subject asks the mapper.
        /// </summary>
        private HashSet<short> GetRightClassIds(CoreObjectIdentifier subjectId)
        {
            if (_rightClassIds.TryGetValue(subjectId, out var result))
            {
                return result;
            }

            result = Mapper.GetClassesIdsForRights(subjectId);

            _rightClassIds.Add(subjectId, result);

            return result;
        }

        private void SetRightClassIds(CoreObjectIdentifier subjectId, short classId)
        {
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

        #region По идентификатору субъекта и объекта доступа

        /// <summary>
        /// Loads only when the subject has stored rights in the object's class and the pair was not
        /// fetched yet; otherwise the full default stays. Callers check the cache first, so an
        /// already fetched pair missing from the cache means no stored right.
        /// </summary>
        private void FetchRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, out Right right)
        {
            //по умолчанию права высокие
            right = new(true, true, true);

            if (HasRight(subjectId, objectId.TypeId) && !Flags.IsFetching(subjectId, objectId))
            {
                Mapper.Fetch(subjectId, objectId, _collection, out right);

                Flags.SetFetching(subjectId, objectId);
            }
        }

        /// <summary>
        /// Subjects with no stored rights in the class, or already fetched for this object, are
        /// dropped and get no entry in fetchCollection.
        /// </summary>
        private void Fetch(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, Dictionary<CoreObjectIdentifier, Right> fetchCollection)
        {
            if (subjectIds.Count == 0)
                return;

            var fetchList = subjectIds.Where(subjectId => HasRight(subjectId, objectId.TypeId))
                                      .Where(subjectId => !Flags.IsFetching(subjectId, objectId))
                                      .ToList();

            var subjectsCount = fetchList.Count;
            // Fewer than five subjects are loaded one call each and flagged here; five or more go
            // to the mapper in one batch call that receives the flags. For example, 3 subjects
            // make three calls and 7 subjects make one.
            if (subjectsCount < 5)
            {
                if (subjectsCount == 0)
                    return;

                foreach (var subjectId in fetchList)
                {
                    Mapper.Fetch(subjectId, objectId, _collection, out var right);

                    Flags.SetFetching(subjectId, (int)objectId.TypeId, objectId);
                    fetchCollection.Add(subjectId, right);
                }

                return;
            }

            Mapper.Fetch(fetchList, objectId, _collection, Flags, ref fetchCollection);
        }

        #endregion

        #region По субъекту доступа

        /// <summary>
        /// Loads every class of the subject not yet flagged, then returns all cached rights of that
        /// subject. Monitor locks are reentrant, so calling this while already holding the lock is
        /// fine.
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

        /// <summary>
        /// Classes without stored rights for the subject are never loaded; the result is then
        /// whatever the cache holds for that pair.
        /// </summary>
        private IDictionary<int, Right> Fetch(CoreObjectIdentifier subjectId, short classId)
        {
            lock (_collection)
            {
                if (HasRight(subjectId, classId) && !Flags.IsFetching(subjectId, classId))
                {
                    Mapper.Fetch(subjectId, classId, _collection, Flags);

                    Flags.SetFetching(subjectId, classId);
                }

                return _collection.GetRights(subjectId, classId);
            }
        }

        #endregion

        #region По объекту доступа

        /// <summary>
        /// Takes no lock and relies on the caller holding it. With isFetch false only rights
        /// already cached are returned.
        /// </summary>
        private Dictionary<CoreObjectIdentifier, Right> Fetch(CoreObjectIdentifier objectId, bool isFetch)
        {
            if (isFetch)
            {
                Mapper.Fetch(objectId, _collection, Flags);
            }

            return _collection.GetRights(objectId);
        }

        #endregion

        /// <summary>
        /// Reads the cache only and never calls the mapper; an uncached right comes back as the
        /// full default.
        /// </summary>
        public Right GetInternalRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            lock (_collection)
            {
                return _collection.GetRights(subjectId, objectId.TypeId).TryGetValue(objectId.ObjectId, out var right)
                    ? right
                    : new(true, true, true);
            }
        }

        #region GetRight

        /// <summary>
        /// Cache first, then a storage load through FetchRight, which yields the full default when
        /// nothing is stored.
        /// </summary>
        public Right GetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            lock (_collection)
            {
                if (_collection.TryGetRight(subjectId, objectId, out var right))
                {
                    return right;
                }

                FetchRight(subjectId, objectId, out right);

                return right;
            }
        }

        /// <summary>
        /// Objects whose CanFetch is false are never loaded, so an uncached right for them is the
        /// full default.
        /// </summary>
        public Right GetRight(CoreObjectIdentifier subjectId, IAccessControlObject obj)
        {
            lock (_collection)
            {
                if (_collection.TryGetRight(subjectId, obj.Identifier, out var right))
                {
                    return right;
                }

                if (obj.CanFetch())
                {
                    FetchRight(subjectId, obj.Identifier, out right);
                } 
                else
                {
                    right = new(true, true, true);
                }

                return right;
            }
        }

        /// <summary>
        /// A single subject takes the GetRight path, so it always gets an entry, defaults included;
        /// with several subjects, uncached ones may be left out.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj)
        {
            var result = new Dictionary<CoreObjectIdentifier, Right>();

            if (subjects.Count == 1)
            {
                var subjectId = CoreObjectIdentifier.Create(subjects[0]);
                var right = GetRight(subjectId, obj);

                result.Add(subjectId, right);

                return result;
            }

            lock (_collection)
            {
                var fetchList = new List<CoreObjectIdentifier>();

                /*
                 * CORE-13120
                 * Могли быть убраны права на доступ к конкретному объекту
                 *
                 * Если объект подлежит фетчу, то формируем список субъектов для фетча.
                 *
                 * Если фечт не требуется, тогда по всем переданным субъектам формируем результирующую коллекцию со значениями
                 * Дефолтные права формируются на стороне клиента
                 */

                foreach (var subject in subjects)
                {
                    var subjectId = CoreObjectIdentifier.Create(subject);

                    if (_collection.TryGetRight(subjectId, obj.Identifier, out var internalRight))
                    {
                        result.Add(subjectId, internalRight);

                        continue;
                    }

                    if (obj.CanFetch())
                    {
                        // может быть объект модифицирован и необходимо будет выполнить Fetch
                        fetchList.Add(subjectId);

                        continue;
                    }
                    // а здесь ничего и не делаем но результирующую коллекцию формируем (CORE-11616)
                }

                // Adds entries only for subjects the loader actually reads; subjects without
                // stored rights in the class stay absent.
                Fetch(fetchList, obj.Identifier, result);

                return result;
            }
        }

        /// <summary>
        /// Every subject gets an entry for every object, defaults included, and each GetRight call
        /// takes the lock separately. Repeated object ids make result.Add throw.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> GetRights(IList<IAccessControlSubject> subjects, List<CoreObjectIdentifier> objectIds)
        {
            var result = new Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>>();

            foreach (var objectId in objectIds)
            {
                var rights = new Dictionary<CoreObjectIdentifier, RightInfo>();

                foreach (var subject in subjects)
                {
                    var subjectId = CoreObjectIdentifier.Create(subject);
                    var right = GetRight(subjectId, objectId);

                    rights.Add(subjectId, new(subjectId, objectId, right));
                }

                result.Add(objectId, rights);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Decides whether a write must be recorded. Example: cached auto right with value A and a
        /// new auto right with value B gives Change; cached auto with any other new right is
        /// replaced and gives None; a cached non-auto right is replaced and gives Change; an
        /// uncached right is added and gives None, the private overload turning that into Creating
        /// when needed.
        /// </summary>
        public RepositoryTransactionAction SetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            lock (_collection)
            {
                if (_collection.TryGetRight(subjectId, objectId, out var val)) // уже есть право
                {
                    if (val.IsAuto)
                    {
                        if (right.IsAuto && val.Value != right.Value)
                        {
                            _collection.ReplaceOrAdd(subjectId, objectId, right);
 
                            return RepositoryTransactionAction.Change; // новое автоправо, записать
                        }

                        _collection.ReplaceOrAdd(subjectId, objectId, right);

                        return RepositoryTransactionAction.None;
                    }
                    
                    _collection.ReplaceOrAdd(subjectId, objectId, right);

                    return RepositoryTransactionAction.Change;   
                }

                // Only non-auto rights mark the class as holding stored rights, so later lookups
                // in that class go to storage.
                if (!right.IsAuto)
                {
                    SetRightClassIds(subjectId, objectId.TypeId);                    
                }

                _collection.Add(subjectId, objectId, right);

                return RepositoryTransactionAction.None;
            }
        }

        /// <summary>
        /// The action is passed on even when it is None; the transaction manager receives it either
        /// way.
        /// </summary>
        public void SetRight(IAccessControlSubject subject, IAccessControlObject obj, Right right)
        {
            ArgumentNullException.ThrowIfNull(subject, nameof(subject));

            var subjectId = CoreObjectIdentifier.Create(subject);

            lock (_collection)
            {
                var action = SetRight(subjectId, obj, right);

                TransactionManager.WriteChangeRight(action, subjectId, obj.Identifier, right);
            }
        }

        /// <summary>
        /// A deletion is written only when the subject held a right on the object and it was
        /// removed; the removed right travels with the record.
        /// </summary>
        public void Remove(IAccessControlSubject subject, IAccessControlObject obj)
        {
            ArgumentNullException.ThrowIfNull(subject, nameof(subject));

            var subjectId = CoreObjectIdentifier.Create(subject);

            lock (_collection)
            {
                if (Remove(subjectId, obj, out var right))
                {
                    TransactionManager.WriteChangeRight(RepositoryTransactionAction.Deleting, subjectId, obj.Identifier, right);
                }                
            }        
        }

        /// <summary>
        /// Loading the class first puts stored rights into the cache, so a right that exists in
        /// storage but was not yet read is not taken as new.
        /// </summary>
        private RepositoryTransactionAction SetRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, Right right)
        {
            if (obj.CanFetch())
            {
                Fetch(subjectId, obj.TypeId);
            }

            // A right the subject did not hold yet is new: it is recorded for saving.
            var isNew = !_collection.TryGetRight(subjectId, obj.Identifier, out _);
            // isNew must be computed before this call, because SetRight adds the right to the
            // cache. An absent non-auto right yields Creating; an absent auto right keeps
            // SetRight's result, None.
            var action = SetRight(subjectId, obj.Identifier, right);
            return isNew && !right.IsAuto ? RepositoryTransactionAction.Creating : action;
        }

        #region Remove

        /// <summary>
        /// Touches only the cache and writes nothing to the transaction manager.
        /// </summary>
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
                Fetch(subjectId, obj.TypeId);
            }

            // The && short-circuit removes only a right that was found; out right then holds the
            // removed value for the deletion record.
            return _collection.TryGetRight(subjectId, obj.Identifier, out right) && _collection.Remove(subjectId, obj.Identifier);            
        }

        /// <summary>
        /// Each subject holding a right on the object loses it and a Deleting record is written
        /// with that right; for objects that cannot fetch, only cached rights are seen.
        /// </summary>
        public void Remove(IAccessControlObject obj)
        {
            ArgumentNullException.ThrowIfNull(obj, nameof(obj));

            lock (_collection)
            {
                var objectId = obj.Identifier;

                foreach ((var subjectId, var right) in Fetch(objectId, obj.CanFetch()))
                {
                    Remove(subjectId, objectId);

                    TransactionManager.WriteChangeRight(RepositoryTransactionAction.Deleting, subjectId, objectId, right);
                }
            }
        }

        #endregion

        /// <summary>
        /// Passes the given collection to the mapper inside the caller's scope, without the lock
        /// and without touching the cache.
        /// </summary>
        public void Insert(ITransactionScope scope, Collection.RightCollection collection)
        {
            Mapper.Insert(scope, collection);
        }

        public void Update(ITransactionScope scope, Collection.RightCollection collection)
        {
            Mapper.Update(scope, collection);
        }

        public void Delete(ITransactionScope scope, Collection.RightCollection collection)
        {
            Mapper.Delete(scope, collection);
        }

        /// <summary>
        /// Hands the deleted object identifiers to the mapper inside the caller's scope; the cache
        /// is left as it is.
        /// </summary>
        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            Mapper.Delete(scope, deletedObjects);
        }
    }
}
