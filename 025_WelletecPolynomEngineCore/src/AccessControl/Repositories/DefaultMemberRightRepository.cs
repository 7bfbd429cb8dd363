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
/// Репозиторий для хранения объектов <see cref="Right"/>
/// </summary>
internal class DefaultMemberRightRepository : Repository
{
    /// <summary>
    /// Cache of member rights keyed by object and member name; access goes under lock on this
    /// collection.
    /// </summary>
    private readonly DefaultMemberRightCollection _collection = new();

    /// <summary>
    /// Создает экземпляр репозитория
    /// </summary>
    /// <param name="defaultClassMemberRight">Репозиторий прав по умолчанию для свойств каждого класса</param>
    /// <param name="transactionManager">Менеджер транзакций хранилища прав доступа</param>
    /// <param name="driver">Драйвер базы данных</param>
    /// <param name="accessControlRepository">Репозиторий прав доступа</param>
    public DefaultMemberRightRepository(DefaultClassMemberRightRepository defaultClassMemberRight,
        AccessControlTransactionManager transactionManager, IDriver driver,
        AccessControlRepository accessControlRepository)
    {
        base.TransactionManager = transactionManager;
        DefaultClassMemberRight = defaultClassMemberRight;
        StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new DefaultMemberRightMapper(StorageBuilder, accessControlRepository);
    }

    /// <summary>
    /// Tracks, per class, whether that class's member rights have been loaded; it is also handed to
    /// the mapper by FetchAll.
    /// </summary>
    private FetchFlagHelper Flags { get; } = new();

    private new DefaultMemberRightMapper Mapper => (DefaultMemberRightMapper)base.Mapper;

    private new AccessControlTransactionManager TransactionManager =>
        (AccessControlTransactionManager)base.TransactionManager;

    private DefaultClassMemberRightRepository DefaultClassMemberRight { get; }

    /// <summary>
    /// Загружает данные для объектов класса
    /// </summary>
    /// <param name="classId">Идентификатор класса</param>
    /// <param name="isFetch">Флаг загрузки окружения информации о правах доступа</param>
    private void Fetch(short classId, bool isFetch)
    {
        // When loading is not allowed, only what is already cached is used, and the answer may
        // fall back to the class-member default.
        if (!isFetch)
        {
            return;
        }
        
        // Loads all member rights of a class once; later calls for the same class skip the
        // database.
        if (!Flags.IsFetching(classId))
        {
            Mapper.Fetch(classId, _collection);
            Flags.SetFetching(classId);
        }
    }

    /// <summary>
    /// Возвращает право
    /// </summary>
    /// <param name="objectId">Объект, для которого определяется право</param>
    /// <param name="memberName">Свойство, для которого определяется право</param>
    /// <param name="isFetch">Флаг загрузки окружения информации о правах доступа</param>
    /// <returns>Право</returns>
    public Right Get(CoreObjectIdentifier objectId, string memberName, bool isFetch)
    {
        lock (_collection)
        {
            Fetch(objectId.TypeId, isFetch);
            // No object-level entry falls through to the per-class member default, so a missing
            // row is never an error here.
            return _collection.TryGetRight(objectId, memberName, out var right)
                ? right
                : DefaultClassMemberRight.Get(objectId.TypeId, memberName);
        }
    }
    
    /// <summary>
    /// Возвращает право
    /// </summary>
    /// <param name="obj">Объект, для которого определяется право</param>
    /// <param name="memberName">Свойство, для которого определяется право</param>
    /// <returns>Право</returns>
    public Right Get(IAccessControlObject obj, string memberName) => Get(obj.Identifier, memberName, obj.CanFetch());

    /// <summary>
    /// Возвращает права доступа к объектам
    /// </summary>
    /// <param name="identifiers">Объекты</param>
    /// <param name="memberName">Свойство, для которого определяется право</param>
    /// <returns>Права доступа к объектам</returns>
    public Dictionary<CoreObjectIdentifier, RightInfo> GetRights(List<CoreObjectIdentifier> identifiers,
        string memberName)
    {
        var result = new Dictionary<CoreObjectIdentifier, RightInfo>();
        foreach (var identifier in identifiers)
        {
            // Loading is always enabled here, so each new class in the list costs at most one
            // database load.
            var right = Get(identifier, memberName, true);
            // Every entry is marked as default even when the right came from an object-level row.
            var rightInfo = new RightInfo(identifier, memberName, right) { IsDefault = true };
            result.Add(identifier, rightInfo);
        }

        return result;
    }

    /// <summary>
    /// Устанавливает право
    /// </summary>
    /// <param name="objectId">Объект, для которого устанавливается право</param>
    /// <param name="memberName">Свойство, для которого устанавливается право</param>
    /// <param name="right">Право</param>
    /// <returns>Тип действия с объектом</returns>
    public RepositoryTransactionAction Set(CoreObjectIdentifier objectId, string memberName, Right right)
    {
        // Does not load first; callers must load the class or the action may be Insert for a row
        // that exists.
        lock (_collection)
        {
            if (_collection.TryGetRight(objectId, memberName, out var currentRight))
            {
                // Equal Value means nothing to record; the cached instance is kept.
                if (currentRight.Value == right.Value)
                {
                    return RepositoryTransactionAction.None;
                }

                _collection.ReplaceOrAdd(objectId, memberName, right);
                return RepositoryTransactionAction.Change;
            }

            _collection.Add(objectId, memberName, right);
            return RepositoryTransactionAction.Creating;
        }
    }

    /// <summary>
    /// Устанавливает право
    /// </summary>
    /// <param name="obj">Объект, для которого устанавливается право</param>
    /// <param name="memberName">Свойство, для которого устанавливается право</param>
    /// <param name="right">Право</param>
    public void Set(IAccessControlObject obj, string memberName, Right right)
    {
        lock (_collection)
        {
            // Load the object's class before comparing so the recorded action reflects the
            // database.
            Fetch(obj.TypeId, obj.CanFetch());
            var action = Set(obj.Identifier, memberName, right);
            // The change is always tracked, including NonAction.
            TransactionManager.WriteChangeDefaultMemberRight(action, CoreObjectIdentifier.Create(obj), memberName, right);
        }
    }
    
    /// <summary>
    /// Удаляет права доступа к объекту
    /// </summary>
    /// <param name="obj">Объект, для которого устанавливается право</param>
    /// <param name="memberName">Свойство, для которого устанавливается право</param>
    public void Remove(IAccessControlObject obj, string memberName)
    {
        lock (_collection)
        {
            // A delete is recorded only when a cached right actually existed and was removed.
            if (Remove(obj, memberName, out var right))
            {
                TransactionManager.WriteChangeDefaultMemberRight(RepositoryTransactionAction.Deleting,
                    obj.Identifier, memberName, right);
            }
        }
    }
    
    /// <summary>
    /// Удаляет права доступа к объекту
    /// </summary>
    /// <param name="objectId">Объект</param>
    /// <param name="memberName">Свойство, для которого устанавливается право</param>
    public bool Remove(CoreObjectIdentifier objectId, string memberName)
    {
        lock (_collection)
        {
            // Cache-only removal with no load and no change record.
            return _collection.Remove(objectId, memberName);
        }
    }

    /// <summary>
    /// Удаляет право
    /// </summary>
    /// <param name="obj">Объект, для которого устанавливается право</param>
    /// <param name="memberName">Свойство, для которого устанавливается право</param>
    /// <param name="right">Право</param>
    /// <returns>Признак удаления права</returns>
    private bool Remove(IAccessControlObject obj, string memberName, out Right right)
    {
        Fetch(obj.TypeId, obj.CanFetch());
        // Short-circuit keeps the out value only when the entry exists; the out right is what goes
        // into the delete record.
        return _collection.TryGetRight(obj.Identifier, memberName, out right) 
               && _collection.Remove(obj.Identifier, memberName);
    }

    /// <summary>
    /// Удаляет все права
    /// </summary>
    /// <param name="obj">Объект</param>
    public void Remove(IAccessControlObject obj)
    {
        lock (_collection)
        {
            Fetch(obj.TypeId, obj.CanFetch());
            // ToList copies the keys first, because removing from the live collection while
            // enumerating it would fail.
            foreach (var right in _collection.GetCollection(obj.Identifier).ToList())
            {
                _collection.Remove(obj.Identifier, right.Key);
                TransactionManager.WriteChangeDefaultMemberRight(RepositoryTransactionAction.Deleting, obj.Identifier,
                    right.Key, right.Value);
            }
        }
    }

    /// <summary>
    /// Выполняет вставку записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Insert(ITransactionScope scope, DefaultMemberRightCollection collection)
    {
        Mapper.Insert(scope, collection);
    }

    /// <summary>
    /// Выполняет изменение записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Update(ITransactionScope scope, DefaultMemberRightCollection collection)
    {
        Mapper.Update(scope, collection);
    }

    /// <summary>
    /// Выполняет удаление записей
    /// </summary>
    /// <param name="scope">Область транзакции</param>
    /// <param name="collection">Коллекция записей</param>
    public void Delete(ITransactionScope scope, DefaultMemberRightCollection collection)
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
            // Bulk load passes the flags so the mapper can mark the loaded classes itself.
            Mapper.Fetch(_collection, Flags);
        }
    }
}
