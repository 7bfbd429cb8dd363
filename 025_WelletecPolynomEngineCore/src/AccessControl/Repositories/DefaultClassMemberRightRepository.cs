using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories
{
    /// <summary>
    /// Keeps an in-memory cache of default class-member rights, loaded per class on demand; all
    /// access goes through a lock on the collection.
    /// </summary>
    internal class DefaultClassMemberRightRepository : Repository
    {
        /// <summary>
        /// Коллекция прав.
        /// </summary>
        private readonly DefaultClassMemberRightCollection _collection = new ();

        /// <summary>
        /// Вспомогательный класс для взаимодействия со статуссами загрузки.
        /// </summary>
        private FetchFlagHelper Flags { get; } = new ();
        
        public DefaultClassMemberRightRepository(AccessControlRepository accessControlRepository, IDriver driver)
        {
            // The storage builder has to be assigned before the mapper is created, because the
            // mapper receives it.
            StorageBuilder = new AccessControlStorageBuilder(driver);
            base.Mapper = new DefaultClassMemberRightMapper(StorageBuilder, accessControlRepository);
            base.TransactionManager = accessControlRepository.TransactionManager;
        }

        /// <summary>
        /// Маппер.
        /// </summary>
        private new DefaultClassMemberRightMapper Mapper { get => (DefaultClassMemberRightMapper)base.Mapper; }

        /// <summary>
        /// Менеджер транзакций.
        /// </summary>
        private new AccessControlTransactionManager TransactionManager { get => (AccessControlTransactionManager)base.TransactionManager; }

        /// <summary>
        /// Загрузка прав.
        /// </summary>
        private void Fetch(int classId)
        {
            // Each class is loaded from storage only once; later calls read the cache.
            if (!Flags.IsFetching(classId))
            {
                Mapper.Fetch(classId, _collection);
                Flags.SetFetching(classId);
            }
        }

        /// <summary>
        /// Получить право для пары тип - член класса.
        /// </summary>
        public Right Get(int classId, string memberName)
        {
            lock (_collection)
            {
                Fetch(classId);
                return _collection.Get(classId, memberName);
            }
        }

        /// <summary>
        /// Запись значения в локальное хранилище.
        /// </summary>
        private RepositoryTransactionAction Set(int classId, string memberName, Right right)
        {
            // Вставляем запись в коллекции или заменяем, если такая запись уже есть
            if (_collection.TryGetRight(classId, memberName, out Right existedRight))
            {
                // Setting the same value returns Skipped, so the transaction records no change for
                // it.
                if (existedRight.Value == right.Value)
                {
                    return RepositoryTransactionAction.None;
                }

                _collection.ReplaceOrAdd(classId, memberName, right);
                return RepositoryTransactionAction.Change;
            }
            else
            {
                _collection.Add(classId, memberName, right);
                return RepositoryTransactionAction.Creating;
            }
        }

        /// <summary>
        /// Запись значения в репозиторий.
        /// </summary>
        public void Set(int classId, string memberName, Right right, bool isTracking)
        {
            lock (_collection)
            {
                Fetch(classId);
                // Set returns the action it actually applied, which tells the transaction whether
                // this was an insert, an update or a skip.
                RepositoryTransactionAction act = Set(classId, memberName, right);

                // Запись изменения в транзакцию
                if (isTracking)
                {
                    TransactionManager.WriteChangeDefaultClassMemberRight(act, classId, memberName, right);
                }
            }
        }

        /// <summary>
        /// Удаление значения в локальном хранилище.
        /// </summary>
        public bool Remove(int classId, string memberName, bool isTracking)
        {
            lock (_collection)
            {
                Fetch(classId);

                // In tracking mode the old right is read before removal, so the transaction can
                // restore it on rollback.
                if (isTracking)
                {
                    // Получаем значение для записи изменения
                    if (_collection.TryGetRight(classId, memberName, out Right deleteRight))
                    {
                        _collection.Remove(classId, memberName);
                        // Запись изменения в транзакцию
                        TransactionManager.WriteChangeDefaultClassMemberRight(RepositoryTransactionAction.Deleting, classId, memberName, deleteRight);
                        return true;
                    }
                }
                else
                {
                    return _collection.Remove(classId, memberName);
                }

                // Reached only in tracking mode when no right was stored for the pair.
                return false;
            }
        }

        /// <summary>
        /// Добавить новую запись в хранилище.
        /// </summary>
        /// <param name="scope">Область транзакции.</param>
        /// <param name="collection">Коллекция.</param>
        public void Insert(ITransactionScope scope, DefaultClassMemberRightCollection collection)
        {
            Mapper.Insert(scope, collection);
        }

        /// <summary>
        /// Обновить существующие записи в хранилище.
        /// </summary>
        /// <param name="scope">Область транзакции.</param>
        /// <param name="collection">Коллекция.</param>
        public void Update(ITransactionScope scope, DefaultClassMemberRightCollection collection)
        {
            Mapper.Update(scope, collection);
        }

        /// <summary>
        /// Удалить записи из хранилища.
        /// </summary>
        /// <param name="scope">Область транзакции.</param>
        /// <param name="collection">Коллекция.</param>
        public void Delete(ITransactionScope scope, DefaultClassMemberRightCollection collection)
        {
            Mapper.Delete(scope, collection);
        }

        /// <summary>
        /// Загрузка всех данных с кэшированием.
        /// </summary>
        public void FetchAll()
        {
            lock (_collection)
            {
                // Loads every class at once and records the loaded classes in Flags, so later
                // per-class fetches skip them.
                Mapper.Fetch(_collection, Flags);
            }
        }
    }
}
