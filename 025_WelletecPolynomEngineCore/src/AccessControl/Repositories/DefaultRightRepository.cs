using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

/// <summary>
/// Репозиторий для хранения прав по умолчанию для объектов
/// </summary>
internal class DefaultRightRepository : Repository
{
    /// <summary>
    /// Cache of object-level default rights; access goes under lock on this collection.
    /// </summary>
    private readonly DefaultRightCollection _collection = new();

    /// <summary>
    /// Set after the first query for classes that have any object-level rights; that set is not
    /// refreshed afterwards.
    /// </summary>
    private bool _flagFetchClassIds;
    private HashSet<int> _rightClassIds = new();

    /// <summary>
    /// Создает экземпляр репозитория
    /// </summary>
    /// <param name="defaultClassRight">Репозиторий прав по умолчанию для каждого класса</param>
    /// <param name="transactionManager">Менеджер транзакций хранилища прав доступа</param>
    /// <param name="driver">Драйвер базы данных</param>
    /// <param name="accessControlRepository">Репозиторий прав доступа</param>
    public DefaultRightRepository(DefaultClassRightRepository defaultClassRight,
        AccessControlTransactionManager transactionManager, IDriver driver,
        AccessControlRepository accessControlRepository)
    {
        base.TransactionManager = transactionManager;
        StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new DefaultRightMapper(StorageBuilder, accessControlRepository);
        DefaultClassRight = defaultClassRight;
    }

    /// <summary>
    /// Public so the same load state can be seen outside; it records both per-object and per-class
    /// loads.
    /// </summary>
    public FetchFlagHelper Flags { get; } = new();

    private new DefaultRightMapper Mapper => (DefaultRightMapper)base.Mapper;
    private new AccessControlTransactionManager TransactionManager =>
        (AccessControlTransactionManager)base.TransactionManager;
    private DefaultClassRightRepository DefaultClassRight { get; }

    /// <summary>
    /// Cache only, with no load and no fallback; for an absent object it returns whatever
    /// TryGetRight puts in the out value.
    /// </summary>
    public Right GetInternalRight(CoreObjectIdentifier objectId)
    {
        lock (_collection)
        {
            _collection.TryGetRight(objectId, out var right);
            return right;
        }
    }

    /// <summary>
    /// Проверяет наличие индивидуальных прав для объектов класса
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <returns>Признак наличия индивидуальных прав</returns>
    private bool HasRight(int classId)
    {
        // Caller holds the lock; one query answers, for every class, whether any object-level
        // rights exist.
        if (!_flagFetchClassIds)
        {
            _rightClassIds = Mapper.GetClassesIdsForDefaultRights();
            _flagFetchClassIds = true;
        }

        return _rightClassIds.Contains(classId);
    }

    /// <summary>
    /// Загружает данные объекта
    /// </summary>
    /// <param name="objectId">Идентификатор объекта</param>
    private void Fetch(CoreObjectIdentifier objectId)
    {
        // Classes without any object-level rights skip per-object queries entirely.
        if (HasRight(objectId.TypeId) && !Flags.IsFetching(objectId))
        {
            Mapper.Fetch(objectId, _collection);
            Flags.SetFetching(objectId);
        }
    }

    /// <summary>
    /// Загружает данные для объектов класса
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <param name="isFetch">Флаг загрузки окружения информации о правах доступа</param>
    private void Fetch(short classId, bool isFetch)
    {
        if (!isFetch)
        {
            return;
        }

        // Same class check, but loads all objects of the class in one call; it is marked
        // separately from per-object loads.
        if (HasRight(classId) && !Flags.IsFetching(classId))
        {
            Mapper.Fetch(classId, _collection);
            Flags.SetFetching(classId);
        }
    }

    /// <summary>
    /// Возвращает право
    /// </summary>
    /// <param name="objectId">Объект, для которого определяется право</param>
    /// <param name="isFetch">Флаг загрузки окружения информации о правах доступа</param>
    /// <returns>Право</returns>
    public Right Get(CoreObjectIdentifier objectId, bool isFetch)
    {
        lock (_collection)
        {
            if (isFetch)
            {
                // Loads only this object, not its whole class.
                Fetch(objectId);
            }

            // No object-level right falls back to the class default, which may trigger the class
            // repository's full load.
            return _collection.TryGetRight(objectId, out var right) ? right : DefaultClassRight.Get(objectId.TypeId);
        }
    }

    /// <summary>
    /// Возвращает право
    /// </summary>
    /// <param name="obj">Объект, для которого определяется право</param>
    /// <returns>Право</returns>
    public Right Get(IAccessControlObject obj) => Get(obj.Identifier, obj.CanFetch());

    /// <summary>
    /// Устанавливает право
    /// </summary>
    /// <param name="objectId">Объект, для которого устанавливается право</param>
    /// <param name="right">Право</param>
    /// <returns>Тип действия с объектом</returns>
    public RepositoryTransactionAction Set(CoreObjectIdentifier objectId, Right right)
    {
        lock (_collection)
        {
            if (_collection.TryGetRight(objectId, out var currentRight))
            {
                // Only a different Value replaces the entry; an equal Value yields NonAction.
                if (currentRight.Value != right.Value)
                {
                    _collection.ReplaceOrAdd(objectId, right);
                    return RepositoryTransactionAction.Change;
                }

                return RepositoryTransactionAction.None;
            }

            _collection.Add(objectId, right);
            return RepositoryTransactionAction.Creating;
        }
    }

    /// <summary>
    /// Устанавливает право
    /// </summary>
    /// <param name="obj">Объект, для которого устанавливается право</param>
    /// <param name="right">Право</param>
    /// <param name="isTracking">Флаг учета транзакций</param>
    /// <returns>Тип действия с объектом</returns>
    public RepositoryTransactionAction Set(IAccessControlObject obj, Right right, bool isTracking = true)
    {
        lock (_collection)
        {
            // Load the class before comparing so that Insert and Update reflect stored rows.
            Fetch(obj.TypeId, obj.CanFetch());
            var action = Set(obj.Identifier, right);
            if (isTracking)
            {
                TransactionManager.WriteChangeDefaultRight(action, obj.Identifier, right);
            }

            return action;
        }
    }

    /// <summary>
    /// Удаляет право
    /// </summary>
    /// <param name="objectId">Объект, для которого устанавливается право</param>
    /// <param name="isFetch">Флаг загрузки окружения информации о правах доступа</param>
    /// <param name="isTracking">Флаг учета транзакций</param>
    /// <returns>Признак удаления права</returns>
    public bool Remove(CoreObjectIdentifier objectId, bool isFetch, bool isTracking = true)
    {
        lock (_collection)
        {
            var result = false;
            if (isTracking)
            {
                // Tracked path loads first so the delete record carries the stored right; the
                // untracked path skips loading.
                Fetch(objectId.TypeId, isFetch);
                if (_collection.TryGetRight(objectId, out var right))
                {
                    result = _collection.Remove(objectId);
                    if (result)
                    {
                        TransactionManager.WriteChangeDefaultRight(RepositoryTransactionAction.Deleting,
                            objectId, right);
                    }
                }
            }
            else
            {
                result = _collection.Remove(objectId);
            }

            return result;
        }
    }

    /// <summary>
    /// Удаляет право
    /// </summary>
    /// <param name="obj">Объект, для которого устанавливается право</param>
    /// <param name="isTracking">Флаг учета транзакций</param>
    /// <returns>Признак удаления права</returns>
    public bool Remove(IAccessControlObject obj, bool isTracking = true) =>
        Remove(obj.Identifier, obj.CanFetch(), isTracking);

    /// <summary>
    /// Выполняет вставку записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Insert(ITransactionScope scope, DefaultRightCollection collection)
    {
        Mapper.Insert(scope, collection);
    }

    /// <summary>
    /// Выполняет изменение записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Update(ITransactionScope scope, DefaultRightCollection collection)
    {
        Mapper.Update(scope, collection);
    }

    /// <summary>
    /// Выполняет удаление записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Delete(ITransactionScope scope, DefaultRightCollection collection)
    {
        Mapper.Delete(scope, collection);
    }

    /// <summary>
    /// Выполняет удаление записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция идентификаторов объектов</param>
    public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
    {
        Mapper.Delete(scope, collection);
    }

    /// <summary>
    /// Выполняет загрузку всех объектов репозитория
    /// </summary>
    public void FetchAll()
    {
        lock (_collection)
        {
            // Loads all rows and lets the mapper set the load flags.
            Mapper.Fetch(_collection, Flags);
        }
    }
}
