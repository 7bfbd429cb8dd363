/*
 * Provides the shared base for repositories over a Polynom API session. It holds the mapper and
 * session, turns several identifier forms into ApiObjectIdentifier values, and wraps blocking
 * session reads in thread-pool tasks that fetch an API object, map it to an entity and run an
 * optional initializer. Static Transaction helpers run a delegate inside a session transaction,
 * committing on success and rolling back on failure or cancellation, all serialized by one
 * process-wide lock. HandleException converts arbitrary exceptions into the application's
 * exception types, and the generic subclass fixes the entity type and adds lookups that throw when
 * nothing is found.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;

public abstract class Repository : IRepository
{
    /// <summary>
    /// Обьект - мэппер всегда использовать через соответствующийе методы Map
    /// </summary>
    protected IPolynomApiMapper Mapper { get; }

    /// <summary>
    /// Сессия всегда использовать через свойство Session
    /// </summary>
    protected ISession Session { get; }

    public Repository(IPolynomApiMapper mapper, ISession session)
    {
        // Both dependencies are required, so a null fails at construction rather than on the first
        // query.
        Mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        Session = session ?? throw new ArgumentNullException(nameof(session));
    }

    /// <summary>
    /// Returns true when both are null, or when both exist with equal object ids and equal type
    /// codes after casting each to ObjectType; exactly one null gives false. Example: id 5 type 3
    /// against id 5 type 3 is equal, while id 5 type 4 is not.
    /// </summary>
    protected bool IdentifierEquals(IApiObject? src, IdentifiableObject? dst)
    {
        return (src is null && dst is null) ||
               (dst is not null &&
                src is not null &&
                src.ObjectId == dst.ObjectId &&
                (ObjectType)src.ObjectType == (ObjectType)dst.TypeId);
    }

    /// <summary>
    /// Маппинг обХекта используя Mapper
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    /// <typeparam name="TDestination"></typeparam>
    /// <param name="source"></param>
    /// <returns></returns>
    protected TDestination Map<TSource, TDestination>(TSource source) 
        => Mapper.Map<TSource, TDestination>(source);

    /// <summary>
    /// Выполняет в отдельном потоке указанное действие
    /// </summary>
    /// <param name="action"></param>
    /// <param name="cancellationToken"></param>
    protected Task Run(Action action, CancellationToken cancellationToken = default) => Task.Run(action,
        cancellationToken);

    /// <summary>
    /// Выполняет в отдельном потоке указанное действие
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="function"></param>
    /// <param name="cancellationToken"></param>
    protected Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken cancellationToken = default) =>
        Task.Run(function,
            cancellationToken);

    /// <summary>
    /// The lock is static, so it is shared by every repository and every session in the process.
    /// Only one helper transaction runs at a time, though the same thread may re-enter because lock
    /// is reentrant.
    /// </summary>
    private static readonly object _locker = new();

    /// <summary>
    /// Выполняет операции за одну транзакцию
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="session"></param>
    /// <param name="action"></param>
    public static T Transaction<T>(ISession session, Func<T> action)
    {
        lock (_locker)
        {
            // The transaction starts inside the lock, so start, work and commit or rollback form
            // one serialized unit.
            var transaction = session.Objects.StartTransaction();
            try
            {
                var result = action.Invoke();
                // Commit runs only after the delegate returns, and the result is handed back only
                // once commit succeeds. A throwing commit also falls into the rollback below.
                transaction.Commit();
                return result;
            }
            catch (Exception)
            {
                transaction.Rollback();
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }
    }

    /// <summary>
    /// Выполняет операции за одну транзакцию
    /// </summary>
    /// <param name="session"></param>
    /// <param name="action"></param>
    public static void Transaction(ISession session, Action action)
    {
        lock (_locker)
        {
            var transaction = session.Objects.StartTransaction();
            try
            {
                action.Invoke();
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
        }
    }

    /// <summary>
    /// Выполняет операции за одну транзакцию
    /// </summary>
    /// <param name="session"></param>
    /// <param name="action"></param>
    /// <param name="token"></param>
    public static BackgroundTaskStatus Transaction(ISession session, Action action, CancellationToken token)
    {
        lock (_locker)
        {
            var transaction = session.Objects.StartTransaction();
            try
            {
                action.Invoke();
                // Cancellation is checked only after the whole action has run. A requested cancel
                // rolls the finished work back and reports Canceled instead of throwing.
                if (token.IsCancellationRequested)
                {
                    transaction.Rollback();
                    return BackgroundTaskStatus.Canceled;
                }

                transaction.Commit();
                return BackgroundTaskStatus.Ready;
            }
            catch
            {
                // Unlike the first two overloads, exceptions are swallowed here and reported as
                // Fail, so callers must check the returned status.
                transaction.Rollback();
                return BackgroundTaskStatus.Fail;
            }
        }
    }

    /// <summary>
    /// Выполняет операции за одну транзакцию,
    /// отправляет прогресс и ошибки
    /// </summary>
    /// <param name="session"></param>
    /// <param name="action"></param>
    /// <param name="token"></param>
    public static BackgroundTaskStatus Transaction(ISession session, Action action, CancellationToken token,
        Web.Api.Core.Interfaces.IPolynomApiEventsHub polynomApiEventsHub, string operationInfo)
    {
        lock (_locker)
        {
            var transaction = session.Objects.StartTransaction();
            try
            {
                action.Invoke();
                if (token.IsCancellationRequested)
                {
                    transaction.Rollback();
                    // Each outcome is also sent to the events hub as a progress message that
                    // includes operationInfo, after the rollback or commit.
                    polynomApiEventsHub.BackgroundTaskProgress($"Операция отменена: {operationInfo}");
                    return BackgroundTaskStatus.Canceled;
                }

                transaction.Commit();
                polynomApiEventsHub.BackgroundTaskProgress($"Операция выполнена: {operationInfo}");
                return BackgroundTaskStatus.Ready;
            }
            catch
            {
                // An exception from the action or from Commit lands here, so a failed commit is
                // also reported as an error.
                transaction.Rollback();
                polynomApiEventsHub.BackgroundTaskProgress($"Ошибка при выполнении операции: {operationInfo}");
                return BackgroundTaskStatus.Fail;
            }
        }
    }
    
    /// <summary>
    /// The converted exception is returned rather than thrown, so the caller decides where to throw
    /// it.
    /// </summary>
    public Exception HandleException(Exception ex)
    {
        // если уже приведённая ошибка
        if (ex is AppException typedEx)
            return typedEx;

        // если ошибка клиентской библиотеки
        if (ex is FaultException<ClassNotFoundExceptionFault>)
            return new InvalidObjectTypeException();

        // иначе - базовый класс
        return new AppException(ex.Message, ex);
    }

    protected ApiObjectIdentifier CreateIdentifier(IIdentifiableObject identifiable)
    {
        // Each overload reduces its arguments to an object id and type code for
        // PolynomApiExtensions.CreateIdentifier, casting enum type ids to int where needed.
        return PolynomApiExtensions.CreateIdentifier(identifiable.ObjectId, identifiable.TypeId);
    }

    /// <summary>
    /// The identifier of an object the data services' models and requests name.
    /// </summary>
    protected ApiObjectIdentifier CreateIdentifier(Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject identifiable)
    {
        // This overload takes the plugin contracts' identifiable interface, whose TypeId needs an
        // explicit int cast.
        return PolynomApiExtensions.CreateIdentifier(identifiable.ObjectId, (int)identifiable.TypeId);
    }

    protected ApiObjectIdentifier CreateIdentifier(int objectId, IdentifiableObjectType typeId)
    {
        return PolynomApiExtensions.CreateIdentifier(objectId, (int)typeId);
    }

    protected ApiObjectIdentifier CreateIdentifier(int objectId, int typeId)
    {
        return PolynomApiExtensions.CreateIdentifier(objectId, typeId);
    }

    protected ApiObjectIdentifier CreateIdentifier(int objectId, ObjectType typeId)
    {
        // The ObjectType enum is passed straight to the extension's overload for that type.
        return PolynomApiExtensions.CreateIdentifier(objectId, typeId);
    }

    protected Task<TDestination> GetByIdentifierAsync<TSource, TDestination>(int objectId,
        IdentifiableObjectType typeId,
        Action<TSource, TDestination>? initialization = null, CancellationToken cancellationToken = default)
        where TSource : class, IApiObject
    {
        // The token only prevents the task from starting; the session read receives no token.
        return Run(getByIdentifier, cancellationToken);

        TDestination? getByIdentifier()
        {
            var apiObject = Session.Objects.Get<TSource>(CreateIdentifier(objectId, typeId));
            // A missing object yields default for TDestination (null for reference types) instead
            // of an exception, unlike the lookups in the generic subclass.
            if (apiObject is null)
                return default;

            var result = this.Map<TSource, TDestination>(apiObject);
            initialization?.Invoke(apiObject, result);
            return result;
        }
    }
}

public abstract class Repository<TEntity> : Repository, IRepository<TEntity> where TEntity : IIdentifiableObject
{
    public Repository(IPolynomApiMapper mapper, ISession session) : base(mapper, session)
    {
    }

    /// <summary>
    /// Shorthand that fixes the destination to TEntity; the source can be any type the mapper
    /// accepts.
    /// </summary>
    protected TEntity Map<TSource>(TSource group) => Map<TSource, TEntity>(group);

    protected Task<TEntity> GetByIdentifierAsync<TSource>(IIdentifiableObject identifier,
        Action<TSource, TEntity>? initialization = null, CancellationToken cancellationToken = default)
        where TSource : class, IApiObject
    {
        return Run(getByIdentifier, cancellationToken);

        TEntity getByIdentifier()
        {
            var apiObject = Session.Objects.Get<TSource>(CreateIdentifier(identifier));
            // A missing object throws, so awaiting callers never receive a null entity.
            if (apiObject is null)
                throw DataNotFoundException.ApiObject();

            var result = Map<TSource, TEntity>(apiObject);
            initialization?.Invoke(apiObject, result);
            return result;
        }
    }

    protected Task<TEntity> GetByGuidAsync<TSource>(string stringGuid,
        DataNotFoundException typedObjectNotFound,
        Action<TSource, TEntity>? initialization = null, CancellationToken cancellationToken = default)
        where TSource : class, IAbleToHaveId
    {
        return Run(getById, cancellationToken);

        TEntity getById()
        {
            // Guid.Parse throws FormatException for malformed text before the session is queried.
            var apiId = Guid.Parse(stringGuid);
            var apiObject = Session.Objects.Get<TSource>(apiId);
            if (apiObject is null)
                throw typedObjectNotFound;

            var result = Map<TSource, TEntity>(apiObject);
            // The initializer sees both the API object and the mapped entity, after mapping has
            // finished.
            initialization?.Invoke(apiObject, result);
            return result;
        }
    }
}
