/*
 * Adds lookups by location to the repository base. A path string is resolved through the session's
 * object locator, checked against an expected API type, mapped to the entity and optionally passed
 * to an initializer. A default location can also be read back by identifier. Both lookups run on a
 * thread-pool task through the base class's Run, and subclasses supply GetByLocationAsync.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;

public abstract class LocateableObjectRepository<TEntity> : BaseRepository<TEntity>
    where TEntity : Welletec.Polynom.Web.Api.Data.Interfaces.Base.ILocateableObject
{
    protected LocateableObjectRepository(IPolynomApiMapper mapper, ISession session) : base(mapper, session)
    {
    }

    /// <summary>
    /// Получение объекта по местоположению
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    /// <param name="location"></param>
    /// <param name="initialization"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    protected Task<TEntity> GetLocateableObjectAsync<TSource>(string location,
        Action<TSource, TEntity>? initialization = null, CancellationToken cancellationToken = default)
        where TSource : class, IApiObject
    {
	    // The local function is the work item, so locating and mapping happen on a thread-pool
	    // task. The token only stops the task from starting if it is already cancelled; the locate
	    // call itself gets no token.
	    return Run(getLocateableObject, cancellationToken);

        TEntity getLocateableObject()
        {
	        // The type pattern rejects both null and any object that is not a TSource. Nothing
	        // found and wrong type therefore both end in DataNotFoundException.
	        if (Session.Objects.Locate(location, default(LocateOptions)) is not TSource apiObject)
                throw DataNotFoundException.ApiObject();
            
            var result = Map<TSource, TEntity>(apiObject);
            // The callback runs after mapping so it can fill entity fields that need the raw API
            // object.
            initialization?.Invoke(apiObject, result);
            return result;
        }
    }

    /// <summary>
    /// Получить  расположение по умолчанию
    /// </summary>
    /// <param name="identifier"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    /// <exception cref="DataNotFoundException"></exception>
    public Task<string> GetDefaultLocationAsync(IIdentifiableObject identifier,
        CancellationToken cancellationToken = default)
    {
        return Run(() =>
        {
            var apiObject = Session.Objects
                .Get<ILocateableApiObject>(CreateIdentifier(identifier));
            // A missing object becomes DataNotFoundException instead of a null location.
            if (apiObject == null)
                throw DataNotFoundException.ApiObject();
            return apiObject.GetDefaultLocation();
        }, cancellationToken);
    }
    
    /// <summary>
    /// Subclasses implement this; GetLocateableObjectAsync provides the locate, type check and
    /// mapping they can reuse.
    /// </summary>
    public abstract Task<TEntity> GetByLocationAsync(string location, CancellationToken cancellationToken = default);
}
