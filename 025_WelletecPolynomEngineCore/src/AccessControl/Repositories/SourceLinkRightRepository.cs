using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories
{
    /// <summary>
    /// Репозиторий прав для субъекта
    /// </summary>
    internal class SourceLinkRightRepository : Repository
    {
        /// <summary>
        /// Режим строума загрузки
        /// </summary>
        private FetchFlagHelper Flags { get; } = new FetchFlagHelper();

        /// <summary>
        /// Коллекция кэш прав
        /// </summary>
        private readonly SourceLinkRightByObjectCollection _collection = new SourceLinkRightByObjectCollection();

        /// <summary>
        /// Кэш прав
        /// key1 - кто
        /// value - кэш id доступных классов
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, HashSet<short>> _rightClassIds = [];

        /// <summary>
        /// Конструктор
        /// </summary>
        public SourceLinkRightRepository(AccessControlTransactionManager transactionManager,
                                  IDriver driver,
                                  AccessControlRepository accessControlRepository)
        {
            // The storage builder must exist before the mapper, because the mapper is created from
            // it.
            StorageBuilder = new AccessControlStorageBuilder(driver);
            base.Mapper = new SourceLinkRightMapper(StorageBuilder, accessControlRepository);
            base.TransactionManager = transactionManager;
        }

        /// <summary>
        /// Мапер
        /// </summary>
        private SourceLinkRightMapper Mapper
        {
            // This cast holds because the constructor always assigns a SourceLinkRightMapper.
            get => (SourceLinkRightMapper)base.Mapper;
        }

        /// <summary>
        /// Менеджер транзакций
        /// </summary>
        private AccessControlTransactionManager TransactionManager
        {
            // This cast holds because the constructor always assigns an
            // AccessControlTransactionManager.
            get => (AccessControlTransactionManager)base.TransactionManager;
        }

        /// <summary>
        /// Получает id доступных классов
        /// </summary>
        /// <param name="subjectId">Кто</param>
        private HashSet<short> GetClassIds(CoreObjectIdentifier subjectId)
        {
            // Every caller in this class holds the lock on _collection, so this check and the Add
            // below run without interleaving. Dictionary.Add would throw on a duplicate subject.
            // Once stored, a subject's class set is reused for every later call.
            if (_rightClassIds.TryGetValue(subjectId, out var classIds))
            {
                return classIds;
            }

            classIds = Mapper.GetClassIds(subjectId);
            _rightClassIds.Add(subjectId, classIds);
            return classIds;
        }

        /// <summary>
        /// Проверяет доступ к классу
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="classId">Класс объектов</param>
        private bool HasRight(CoreObjectIdentifier subjectId, short classId)
        {
            // False means the subject holds nothing on this class, and callers then skip the
            // database load entirely.
            return GetClassIds(subjectId).Contains(classId);
        }

        /// <summary>
        /// Загружает право из БД
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="objectId">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <param name="isFetch">Использовать стратегию ленивой загрузки или нет</param>
        private Right FetchRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, bool isFetch)
        {
            // A cached entry is missing here. If the subject holds nothing on this object's class,
            // the pair was already loaded, or loading is off, the result is a Right built from
            // three true values and the database is not read.
            if (!HasRight(subjectId, objectId.TypeId) || Flags.IsFetching(subjectId, objectId) || !isFetch)
            {
                return new Right(true, true, true);
            }

            var result = Mapper.Fetch(subjectId, objectId, tag, _collection);
            // The flag is set only after Mapper.Fetch returns, so a load that throws leaves the
            // pair unflagged and a later call tries again.
            Flags.SetFetching(subjectId, objectId);
            return result;
        }

        /// <summary>
        /// Загружает право из БД
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="classId">Над чем</param>
        /// <param name="isFetch">Использовать стратегию ленивой загрузки или нет</param>
        private void FetchRights(CoreObjectIdentifier subjectId, short classId, bool isFetch)
        {
            // Same skip rules as FetchRight, but keyed on the subject and the whole class instead
            // of a single object.
            if (!HasRight(subjectId, classId) || Flags.IsFetching(subjectId, classId) || !isFetch)
            {
                return;
            }

            Mapper.Fetch(subjectId, classId, _collection);
            // The class is flagged only after a successful load, so a failure is retried on the
            // next call.
            Flags.SetFetching(subjectId, classId);
        }

        /// <summary>
        /// Отдает права на объект
        /// </summary>
        /// <param name="objectId">Над чем</param>
        /// <param name="isFetch">Использовать стратегию ленивой загрузки или нет</param>
        private Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> FetchRights(CoreObjectIdentifier objectId, bool isFetch)
        {
            lock (_collection)
            {
                // Once the object is flagged, or loading is off, only cached rights are returned.
                if (Flags.IsFetching(objectId) || !isFetch)
                {
                    return _collection.GetRightsByObject(objectId);
                }

                Mapper.Fetch(objectId, _collection);
                var result = _collection.GetRightsByObject(objectId);
                // Flags each subject found on the object, so FetchRight will not query the
                // database again for any of these subject and object pairs.
                foreach (var subject in result.Keys)
                {
                    Flags.SetFetching(subject, objectId);
                }

                Flags.SetFetching(objectId);
                return result;
            }
        }

        #region Инструменты загрузки прав
        /// <summary>
        /// Получает право
        /// </summary>
        /// <param name="subjectId">Идентификатор субъекта доступа</param>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="tag">Вид прав</param>
        /// <param name="isFetch">Получать(в случае необходимости) права из БД или нет</param>
        /// <returns>Получает право</returns>
        public Right GetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, bool isFetch = true)
        {
            lock (_collection)
            {
                // The lock covers the lookup, the possible load and the caching, so two threads
                // missing together do not both load the same entry.
                return _collection.TryGetRight(subjectId, objectId, tag, out var right)
                           ? right
                           : FetchRight(subjectId, objectId, tag, isFetch);
            }
        }

        /// <summary>
        /// Получает право
        /// </summary>
        /// <param name="subjectId">Идентификатор субъекта доступа</param>
        /// <param name="obj">Объект доступа</param>
        /// <param name="tag">Вид прав</param>
        /// <returns>Право</returns>
        public Right GetRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, Guid tag)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // obj must implement IObjectIdentifier and IStateOwnership, or the casts throw
            // InvalidCastException. CanFetch decides whether a cache miss may read the database.
            return GetRight(subjectId, ((IObjectIdentifier)obj).Identifier, tag, ((IStateOwnership)obj).CanFetch());
        }

        /// <summary>
        /// Получает список прав
        /// </summary>
        /// <param name="subjectId">Идентификатор субъекта доступа</param>
        public Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> GetRights(CoreObjectIdentifier subjectId)
        {
            lock (_collection)
            {
                // Loads every class the subject holds rights on, so the result is not limited to
                // what happened to be cached already.
                foreach (var classId in GetClassIds(subjectId))
                {
                    FetchRights(subjectId, classId, true);
                }

                return _collection.GetRights(subjectId);
            }
        }

        /// <summary>
        /// Получает права субъектов на объект
        /// </summary>
        /// <param name="subjects">Субъекты доступа</param>
        /// <param name="obj">Объект, права на который ищем</param>
        /// <param name="tag">Вид права</param>
        /// <returns>Коллекция: key - идентификатор субъекта, value - найденное право</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(IReadOnlyList<IAccessControlSubject> subjects,
            IAccessControlObject obj, Guid tag)
        {
            Dictionary<CoreObjectIdentifier, Right> rights = [];

            Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> subjectRightsByObjects = FetchRights(((IObjectIdentifier)obj).Identifier, ((IStateOwnership)obj).CanFetch());

            foreach (IAccessControlSubject subject in subjects)
            {
                CoreObjectIdentifier subjectId = CoreObjectIdentifier.Create(subject);

                // Subjects with no entry on the object, or none for this tag, are left out instead
                // of getting a default. Two subjects that give the same identifier make
                // Dictionary.Add throw.
                if(subjectRightsByObjects.TryGetValue(subjectId, out Dictionary<Guid, Right> subjectRightByObject)  && subjectRightByObject.TryGetValue(tag, out Right right))
                    rights.Add(subjectId, right);
            }
            return rights;
        }
        #endregion

        #region Вставка/обновление прав

        /// <summary>
        /// Устанавливает право
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="objectId">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <param name="right">Права</param>
        /// <returns>Право задано или обновлено</returns>
        public RepositoryTransactionAction Set(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            lock (_collection)
            {
                // Update or Insert is decided only by what the cache holds at this moment. The
                // caller records that action as the change for the transaction.
                if (_collection.TryGetRight(subjectId, objectId, tag, out _))
                {
                    _collection.ReplaceOrAdd(subjectId, objectId, tag, right);
                    return RepositoryTransactionAction.Change;
                }

                _collection.Add(subjectId, objectId, tag, right);
                return RepositoryTransactionAction.Creating;
            }
        }

        /// <summary>
        /// Устанавливает право
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="obj">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <param name="right">Права</param>
        /// <returns>Право задано или обновлено</returns>
        private RepositoryTransactionAction Set(CoreObjectIdentifier subjectId, IAccessControlObject obj, Guid tag, Right right)
        {
            // Loads the subject's rights on this class first, so an entry already stored in the
            // database is in the cache and Set reports Update rather than Insert.
            FetchRights(subjectId, ((IIdentificable)obj).TypeId, ((IStateOwnership)obj).CanFetch());
            return Set(subjectId, ((IObjectIdentifier)obj).Identifier, tag, right);
        }

        /// <summary>
        /// Устанавливает право для сервисного объекта
        /// </summary>
        /// <param name="subject">Для кого</param>
        /// <param name="obj">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <param name="right">Права</param>
        public void Set(IAccessControlSubject subject, IAccessControlObject obj, Guid tag, Right right)
        {
            ArgumentNullException.ThrowIfNull(subject, nameof(subject));
            var subjectId = CoreObjectIdentifier.Create(subject);
            lock (_collection)
            {
                // The cache change and its transaction record happen under one lock, so no other
                // call can observe or alter the entry between them.
                RepositoryTransactionAction action = Set(subjectId, obj, tag, right);
                TransactionManager.WriteChangeSourceLinkRight(action, subjectId, ((IObjectIdentifier)obj).Identifier, tag, right);
            }
        }
        #endregion

        #region Удаление прав

        /// <summary>
        /// Удаляет право
        /// </summary>
        /// <param name="subjectId">Кто</param>
        /// <param name="objectId">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <returns>Удалено или не удалено право</returns>
        public bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            lock (_collection)
            {
                return _collection.Remove(subjectId, objectId, tag);
            }
        }

        /// <summary>
        /// Удаляет право
        /// </summary>
        /// <param name="subjectId">Идентификатор кого</param>
        /// <param name="obj">Над чем</param>
        /// <param name="tag">Вид права</param>
        /// <param name="right">Удаляемое право</param>
        /// <returns>Удалено или не удалено право</returns>
        private bool Remove(CoreObjectIdentifier subjectId, IAccessControlObject obj, Guid tag, out Right right)
        {
            FetchRights(subjectId, ((IIdentificable)obj).TypeId, ((IStateOwnership)obj).CanFetch());
            // TryGetRight runs first to capture the right being deleted for the transaction
            // record. If it is absent, Remove is skipped and false is returned.
            return _collection.TryGetRight(subjectId, ((IObjectIdentifier)obj).Identifier, tag, out right)
                   && _collection.Remove(subjectId, ((IObjectIdentifier)obj).Identifier, tag);
        }

        /// <summary>
        /// Удаляет права на объект
        /// </summary>
        /// <param name="obj">Объект</param>
        public void Remove(IAccessControlObject obj)
        {
            var rights = FetchRights(((IObjectIdentifier)obj).Identifier, ((IStateOwnership)obj).CanFetch());
            foreach (var (subjectId, byTag) in rights)
            {
                foreach (var (tag, right) in byTag)
                {
                    lock (_collection)
                    {
                        _collection.Remove(subjectId, ((IObjectIdentifier)obj).Identifier, tag);
                        // Each subject and tag entry is logged as a Delete carrying the right it
                        // held, so the database layer can delete the same rows.
                        TransactionManager.WriteChangeSourceLinkRight(RepositoryTransactionAction.Deleting, subjectId, ((IObjectIdentifier)obj).Identifier, tag, right);
                    }
                }
            }
        }

        /// <summary>
        /// Удаляет право
        /// </summary>
        /// <param name="subjectId">Идентификатор субъекта доступа</param>
        /// <param name="obj">Объект доступа</param>
        /// <param name="tag">Архетип прав</param>
        private void Remove(CoreObjectIdentifier subjectId, IAccessControlObject obj, Guid tag)
        {
            // An empty subject identifier is rejected before anything is loaded or removed.
            if (subjectId.IsEmpty)
            {
                throw new ArgumentNullException(nameof(subjectId));
            }

            // Only a right that was actually removed is written as a Delete, so removing a missing
            // right leaves no transaction entry.
            if (Remove(subjectId, obj, tag, out var right))
            {
                TransactionManager.WriteChangeSourceLinkRight(RepositoryTransactionAction.Deleting, subjectId, ((IObjectIdentifier)obj).Identifier, tag, right);
            }
        }

        /// <summary>
        /// Удаляет право
        /// </summary>
        /// <param name="subject">Субъект доступа</param>
        /// <param name="obj">Объект доступа</param>
        /// <param name="tag">Архетип прав</param>
        public void Remove(IAccessControlSubject subject, IAccessControlObject obj, Guid tag)
        {
            ArgumentNullException.ThrowIfNull(subject, nameof(subject));
            lock (_collection)
            {
                Remove(CoreObjectIdentifier.Create(subject), obj, tag);
            }
        }

        /// <summary>
        /// Удаляет права у субъекта
        /// </summary>
        /// <param name="subjects">Субъекты, у которых удаляется права</param>
        /// <param name="obj">Объект доступа</param>
        /// <param name="tag">Архетип прав</param>
        public void Remove(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj, Guid tag)
        {
            // The whole list is removed under one lock, so other calls on this repository cannot
            // interleave with the batch.
            lock (_collection)
            {
                foreach (var subject in subjects)
                {
                    Remove(CoreObjectIdentifier.Create(subject), obj, tag);
                }
            }
        }
        #endregion

        #region Интерфейс RepositoryBasic

        /// <summary>
        /// Вставляет объекты
        /// </summary>
        public void Insert(ITransactionScope scope, SourceLinkRightCollection collection)
        {
            // Bulk writes go straight to the mapper without taking the lock or changing the cache.
            Mapper.Insert(scope, collection);
        }

        /// <summary>
        /// Обновляет объекты
        /// </summary>
        public void Update(ITransactionScope scope, SourceLinkRightCollection collection)
        {
            Mapper.Update(scope, collection);
        }

        /// <summary>
        /// Удаляет объекты
        /// </summary>
        public void Delete(ITransactionScope scope, SourceLinkRightCollection collection)
        {
            Mapper.Delete(scope, collection);
        }

        /// <summary>
        /// Удаляет объекты
        /// </summary>
        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
        {
            Mapper.Delete(scope, collection);
        }
        #endregion

        #region FetchAll
        /// <summary>
        /// Загружает все права
        /// </summary>
        public void FetchAll()
        {
            lock (_collection)
            {
                // Runs under the same lock as every other cache access and uses the same Flags
                // instance that the per-call loads check.
                Mapper.Fetch(_collection, Flags);
            }
        }
        #endregion
    }
}
