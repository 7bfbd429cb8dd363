/*
 * Reads and renames viewpoint catalogs through the shared Session and maps them to the internal
 * ViewpointCatalog model, which the explicit interface members then convert to the web model.
 * Lookups by location and identifier go through base helpers that call Map after the plain mapping
 * to fill Path and IconCode. Lookups by Guid and by reference fetch the API object directly. Path
 * is built from a one-element list holding the catalog's Reference, and EditAsync changes only the
 * name, inside a transaction.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using IWebViewpointCatalog = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IViewpointCatalog;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class ViewpointCatalogRepository : LocateableObjectRepository<ViewpointCatalog>, IViewpointCatalogDataService
{
    public ILogger<ViewpointCatalogRepository> Logger { get; }

    public ViewpointCatalogRepository(
        ILogger<ViewpointCatalogRepository> logger,
        IPolynomApiMapper mapper,
        ISession session
    )
        : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Wraps the catalog's Reference in a one-element list and has the mapper turn it into
    /// NamedObject entries. It is public and static and needs only the catalog and a mapper.
    /// </summary>
    public static List<NamedObject> GetPath(IViewpointCatalog viewpointCatalog, IPolynomApiMapper mapper) =>
        mapper.Map(new List<IApiObject> { viewpointCatalog.Reference });

    /// <summary>
    /// Passed as the initialization callback to the base lookups, so catalogs found by location or
    /// id get Path and IconCode after the plain mapping.
    /// </summary>
    private void Map(IViewpointCatalog source, ViewpointCatalog destination)
    {
        destination.Path = GetPath(source, Mapper);
        destination.IconCode = Mapper.MapIconCode(source);
    }

    public override async Task<ViewpointCatalog> GetByLocationAsync(
        string location,
        CancellationToken cancellationToken = default
    ) =>
        await GetLocateableObjectAsync<IViewpointCatalog>(
            location,
            initialization: Map,
            cancellationToken: cancellationToken
        );

    public override async Task<ViewpointCatalog> GetByIdAsync(
        IIdentifiableObject identifier,
        CancellationToken cancellationToken = default
    ) =>
        await GetByIdentifierAsync<IViewpointCatalog>(
            identifier,
            initialization: Map,
            cancellationToken: cancellationToken
        );

    public async Task<ViewpointCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default) =>
        await Run(
            () =>
            {
                // Guid.Parse throws on a null or malformed uid, and an unknown Guid throws a plain
                // DataNotFoundException.
                var guid = System.Guid.Parse(uid);
                var apiLocateableObject = Session.Objects.Get<IViewpointCatalog>(guid);

                if (apiLocateableObject == null)
                    throw new DataNotFoundException();

                return Map<IViewpointCatalog, ViewpointCatalog>(apiLocateableObject);
            },
            cancellationToken
        );

    public async Task<ViewpointCatalog> GetByReferenceAsync(
        int referenceId,
        CancellationToken cancellationToken = default
    ) =>
        await Run(
            () =>
            {
                // The reference id is paired with the Reference type. A missing reference throws
                // DataNotFoundException.Reference(), which differs from the catalog error thrown
                // on the next line.
                var reference =
                    Session.Objects.Get<IReference>(CreateIdentifier(referenceId, IdentifiableObjectType.Reference))
                    ?? throw DataNotFoundException.Reference();
                var apiViewpointCatalog = reference.ViewpointCatalog ?? throw DataNotFoundException.ViewpointCatalog();
                // Path and IconCode are filled in by hand here: the same two values Map sets for
                // the base lookups.
                var viewpointCatalog = Mapper.Map<IViewpointCatalog, ViewpointCatalog>(apiViewpointCatalog);
                // A reference with no catalog has already been rejected above.
                viewpointCatalog.Path = GetPath(apiViewpointCatalog, Mapper);
                viewpointCatalog.IconCode = Mapper.MapIconCode(apiViewpointCatalog);
                return viewpointCatalog;
            },
            cancellationToken
        );

    public async Task<ViewpointCatalog> EditAsync(
        ViewpointCatalog viewpointCatalog,
        CancellationToken cancellationToken = default
    ) =>
        await Run(
            () =>
            {
                // The catalog is fetched outside the transaction; only the name assignment runs
                // inside it.
                var apiViewpointCatalog =
                    Session.Objects.Get<IViewpointCatalog>(
                        CreateIdentifier(viewpointCatalog.ObjectId, IdentifiableObjectType.ViewpointCatalog)
                    ) ?? throw DataNotFoundException.ViewpointCatalog();
                Transaction(
                    Session,
                    () =>
                    {
                        // A null Name keeps the stored name, while any other value, including an
                        // empty string, replaces it.
                        if (viewpointCatalog.Name != null)
                            apiViewpointCatalog.Name = viewpointCatalog.Name;
                    }
                );

                // The result is mapped after the transaction from the same API object, so it shows
                // the new name.
                var result = Mapper.Map<IViewpointCatalog, ViewpointCatalog>(apiViewpointCatalog);
                result.Path = GetPath(apiViewpointCatalog, Mapper);
                return result;
            },
            cancellationToken
        );

    #region IViewpointCatalogDataService

    private IWebViewpointCatalog ToModel(ViewpointCatalog catalog)
        => Map<ViewpointCatalog, Web.Api.Data.Models.Classification.ViewpointCatalog>(catalog);

    async Task<IWebViewpointCatalog> ILocateableDataService<IWebViewpointCatalog>.GetByLocationAsync(string location,
        CancellationToken cancellationToken)
        => ToModel(await GetByLocationAsync(location, cancellationToken));

    /// <summary>
    /// The identifier is looked up as any ILocateableApiObject, not only a catalog, and its default
    /// location is returned. A miss throws DataNotFoundException.ApiObject().
    /// </summary>
    Task<string> ILocateableDataService<IWebViewpointCatalog>.GetDefaultLocationAsync(IWebIdentifiable identifier,
        CancellationToken cancellationToken)
        => Run(() => (Session.Objects.Get<ILocateableApiObject>(
                CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
            ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

    /// <summary>
    /// The request's numeric TypeId is cast to IdentifiableObjectType to build the identifier
    /// passed to GetByIdAsync.
    /// </summary>
    async Task<IWebViewpointCatalog> IBaseDataService<IWebViewpointCatalog>.GetByIdAsync(IGetByIdRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByIdAsync(IdentifiableObject.Create(request.ObjectId,
            (IdentifiableObjectType)request.TypeId), cancellationToken));

    async Task<IWebViewpointCatalog> IViewpointCatalogDataService.GetByUidAsync(string uid,
        CancellationToken cancellationToken)
        => ToModel(await GetByUidAsync(uid, cancellationToken));

    async Task<IWebViewpointCatalog> IViewpointCatalogDataService.GetByReferenceAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByReferenceAsync(request.ObjectId, cancellationToken));

    /// <summary>
    /// An absent request Name becomes null, which EditAsync treats as "keep the current name". The
    /// ObjectId is always paired with the ViewpointCatalog type.
    /// </summary>
    async Task<IWebViewpointCatalog> IViewpointCatalogDataService.UpdateAsync(IUpdateViewpointCatalogRequest request,
        CancellationToken cancellationToken)
        => ToModel(await EditAsync(new ViewpointCatalog
        {
            ObjectId = request.ObjectId,
            TypeId = IdentifiableObjectType.ViewpointCatalog,
            Name = request.Name.GetValueOrDefault(null)!
        }, cancellationToken));

    #endregion
}
