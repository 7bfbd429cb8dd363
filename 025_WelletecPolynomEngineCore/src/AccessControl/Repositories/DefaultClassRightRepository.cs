using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

/// <summary>
/// Репозиторий для хранения прав по умолчанию для объектов каждого класса
/// </summary>
internal class DefaultClassRightRepository : Repository
{
    /// <summary>
    /// Cache of class rights; every read and write of it, and of _flags here, happens under lock on
    /// this collection.
    /// </summary>
    private readonly DefaultClassRightCollection _collection = new();
    /// <summary>
    /// Only the whole-table flag is used here; a single load fills rights for every class at once.
    /// </summary>
    private readonly FetchFlagHelper _flags = new();

    /// <summary>
    /// Создает экземпляр репозитория
    /// </summary>
    /// <param name="transactionManager">Менеджер транзакций хранилища прав доступа</param>
    /// <param name="driver">Драйвер базы данных</param>
    /// <param name="accessControlRepository">Репозиторий прав доступа</param>
    public DefaultClassRightRepository(AccessControlTransactionManager transactionManager,
        IDriver driver, AccessControlRepository accessControlRepository)
    {
        StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new DefaultClassRightMapper(StorageBuilder, accessControlRepository);
        base.TransactionManager = transactionManager;
    }

    /// <summary>
    /// Hides the base property with the concrete mapper type; the cast holds because the
    /// constructor always assigns this mapper.
    /// </summary>
    private new DefaultClassRightMapper Mapper => (DefaultClassRightMapper)base.Mapper;
    private new AccessControlTransactionManager TransactionManager =>
        (AccessControlTransactionManager)base.TransactionManager;

    /// <summary>
    /// Загружает данные всего репозитория
    /// </summary>
    private void Fetch()
    {
        // The whole table is loaded once; after that, classes with no stored right are answered
        // from the cache without a database query.
        if (_flags.HasFetched)
        {
            return;
        }

        Mapper.Fetch(_collection);
        _flags.SetFetch();
    }

    /// <summary>
    /// Возвращает право на класс
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <returns>Право</returns>
    public Right Get(int classId)
    {
        // A cache hit returns without a load; a miss triggers the one-time full load and is then
        // looked up again.
        lock (_collection)
        {
            if (_collection.TryGetRight(classId, out var right))
            {
                return right;
            }

            Fetch();
            // Called after the full load, so a class that still has no row goes to the
            // collection's Get, whatever that returns for absent keys.
            return _collection.Get(classId);
        }
    }

    /// <summary>
    /// Устанавливает право на класс
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <param name="right">Право</param>
    /// <returns>Тип действия с объектом</returns>
    private RepositoryTransactionAction Set(int classId, Right right)
    {
        // Caller must hold the lock and must have loaded first, otherwise a stored row looks
        // absent and is reported as Insert instead of Update.
        if (_collection.TryGetRight(classId, out var currentRight))
        {
            // Only the Value is compared, so a right with an equal Value produces no change
            // record.
            if (currentRight.Value == right.Value)
            {
                return RepositoryTransactionAction.None;
            }

            _collection.ReplaceOrAdd(classId, right);
            return RepositoryTransactionAction.Change;
        }

        _collection.Add(classId, right);
        return RepositoryTransactionAction.Creating;
    }

    /// <summary>
    /// Устанавливает право на класс
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <param name="right">Право</param>
    /// <param name="isTracking">Флаг учета транзакций</param>
    /// <returns>Тип действия с объектом</returns>
    public RepositoryTransactionAction Set(int classId, Right right, bool isTracking)
    {
        lock (_collection)
        {
            // Load before comparing so the returned action matches what is stored in the database.
            Fetch();
            var action = Set(classId, right);
            if (isTracking)
            {
                // NonAction is passed on too; the transaction manager receives every action this
                // method returns.
                TransactionManager.WriteChangeDefaultClassRight(action, classId, right);
            }

            return action;
        }
    }

    /// <summary>
    /// Удаляет право на класс
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <param name="isTracking">Флаг учета транзакций</param>
    public bool Remove(int classId, bool isTracking)
    {
        lock (_collection)
        {
            Fetch();
            // Tracked removal reads the old right first so the delete record carries the value
            // that was removed.
            if (isTracking)
            {
                if (_collection.TryGetRight(classId, out var right))
                {
                    _collection.Remove(classId);
                    TransactionManager.WriteChangeDefaultClassRight(RepositoryTransactionAction.Deleting, classId, right);
                    return true;
                }

                return false;
            }

            // Untracked removal only changes the cache and reports whether the key was present.
            return _collection.Remove(classId);
        }
    }

    /// <summary>
    /// Выполняет вставку записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Insert(ITransactionScope scope, DefaultClassRightCollection collection)
    {
        Mapper.Insert(scope, collection);
    }

    /// <summary>
    /// Выполняет изменение записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Update(ITransactionScope scope, DefaultClassRightCollection collection)
    {
        Mapper.Update(scope, collection);
    }

    /// <summary>
    /// Выполняет удаление записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Delete(ITransactionScope scope, DefaultClassRightCollection collection)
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
            // Reloads into the same collection without checking or setting the fetched flag.
            Mapper.Fetch(_collection);
        }
    }
}
