/*
 * Serves document catalogs of the Polynom API session in two forms: as DocumentCatalog data
 * objects, and as web models through the explicit IDocumentCatalogDataService members. Each read
 * finds the API catalog by location, id, uid or the reference that holds it. It maps the common
 * fields with the generic mapper, then fills Path and IconCode with the protected Map overload.
 * EditAsync writes only the fields the caller set, inside Repository.Transaction, and then maps
 * the same API object so the result shows what it now holds. The web-facing members wrap these
 * methods and convert each result with ToModel.
 */
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using APISession = Welletec.Polynom.Api.ISession;
using APIDocumentCatalog = Welletec.Polynom.Api.IDocumentCatalog;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using DocumentCatalog = Welletec.Polynom.Web.Api.Data.Classification.DocumentCatalog;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using NamedObject = Welletec.Polynom.Web.Api.Data.Base.NamedObject;
using IWebDocumentCatalog = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IDocumentCatalog;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Репозиторий справочика
/// </summary>
public class DocumentCatalogRepository : LocateableObjectRepository<DocumentCatalog>, IDocumentCatalogDataService
{
    public ILogger<DocumentCatalogRepository> Logger { get; }

    /// <summary>
    /// Mapper and Session go to the base repository, and the members below reach them through the
    /// inherited Mapper and Session properties.
    /// </summary>
    public DocumentCatalogRepository(
        ILogger<DocumentCatalogRepository> logger,
        IPolynomApiMapper mapper,
        APISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Маппинг для справочника
    /// </summary>
    /// <param name="source">Справочник из API</param>
    /// <param name="destination">Справочник для DataSource</param>
    protected void Map(APIDocumentCatalog source, DocumentCatalog destination)
    {
        // Adds the catalog-specific fields after the generic mapping. GetByUidAsync,
        // GetByReferenceAsync and EditAsync call it right after Map<APIDocumentCatalog,
        // DocumentCatalog>, while the location and id reads hand it to the base methods.
        destination.Path = GetPath(source, Mapper);
        destination.IconCode = Mapper.MapIconCode(source);
    }

    /// <summary>
    /// Получить путь документов
    /// </summary>
    /// <param name="documentCatalog">Справочник</param>
    /// <param name="mapper">Маппер</param>
    public static List<NamedObject> GetPath(APIDocumentCatalog documentCatalog,
        IPolynomApiMapper mapper)
    {
        // The path holds a single entry, the catalog's Reference, so it names the reference above
        // the catalog and not the catalog itself. Being static, it needs only a mapper.
        return mapper.Map(new List<Welletec.Polynom.Api.IApiObject> { documentCatalog.Reference });
    }

    /// <summary>
    /// Получить справочник по местоположению
    /// </summary>
    /// <param name="location">Местоположение справочника</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Справочник</returns>
    public override async Task<DocumentCatalog> GetByLocationAsync(string location,
        CancellationToken cancellationToken = default)
    {
        // The protected Map overload is passed as the step that fills Path and IconCode on the
        // mapped catalog.
        return await GetLocateableObjectAsync<APIDocumentCatalog>(
            location, Map, cancellationToken);
    }

    /// <summary>
    /// Получить местоположение справочника
    /// </summary>
    /// <param name="identifier">Идентификатор справочника</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Местоположение справочника</returns>
    public async Task<string> GetLocationAsync(
        IdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        // Delegates to the inherited GetDefaultLocationAsync with the identifier as given.
        return await GetDefaultLocationAsync(identifier, cancellationToken);
    }

    /// <summary>
    /// Получить справочник по Uid
    /// </summary>
    /// <param name="uid">Uid справочника</param>
    public async Task<DocumentCatalog> GetByUidAsync(
        string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws ArgumentNullException for a null uid and FormatException for text
            // that is not a GUID, so such input fails before any lookup.
            var catalogUid = Guid.Parse(uid);
            
            var apiDocumentCatalogBuff = Session.Objects.Get<APIDocumentCatalog>(catalogUid);

            // An unknown uid raises the plain DataNotFoundException rather than one of the typed
            // factories the other lookups use.
            if (apiDocumentCatalogBuff is null)
            {
                throw new DataNotFoundException();
            }

            // The generic mapping creates the object, and the Map overload then adds Path and
            // IconCode to that same instance.
            var destinationClassificationBuff = Map<APIDocumentCatalog, DocumentCatalog>(apiDocumentCatalogBuff);
            Map(apiDocumentCatalogBuff, destinationClassificationBuff);

            return destinationClassificationBuff;

        }, cancellationToken);
    }

    /// <summary>
    /// Получить справочник по справочнику
    /// </summary>
    /// <param name="referenceId">Идентификатор справочника</param>
    /// <returns>Справочник</returns>
    public async Task<DocumentCatalog> GetByReferenceAsync(int referenceId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The int id is turned into an identifier of type Reference, so it must be the id of a
            // reference and not of a catalog.
            var reference = Session.Objects.Get<Welletec.Polynom.Api.IReference>(
                CreateIdentifier(referenceId, IdentifiableObjectType.Reference));
            
            if (reference is null)
            {
                throw DataNotFoundException.Reference();
            }

            // The catalog is read from the found reference and mapped in the same two steps as in
            // GetByUidAsync.
            var documentCatalogApi = reference.DocumentCatalog;

            var documentCatalog = Map<APIDocumentCatalog, DocumentCatalog>(documentCatalogApi);
            Map(documentCatalogApi, documentCatalog);

            return documentCatalog;

        }, cancellationToken);
    }

    /// <summary>
    /// Получить справочник по идентификатору
    /// </summary>
    /// <param name="identifier">Идентификатор справочника</param>
    /// <returns>Справочник</returns>
    public override async Task<DocumentCatalog> GetByIdAsync(
        IIdentifiableObject identifier,
        CancellationToken cancellationToken = default)
    {
        // Same pattern as the location read, but the lookup is by identifier, with the Map
        // overload as the finishing step.
        return await GetByIdentifierAsync<APIDocumentCatalog>(
            identifier, Map, cancellationToken);
    }

    /// <summary>
    /// Редактировать справочник
    /// </summary>
    /// <param name="documentCatalog">Справочник</param>
    public async Task<DocumentCatalog> EditAsync(
        DocumentCatalog documentCatalog,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Only ObjectId is taken from the argument. The type is always DocumentCatalog,
            // whatever TypeId the argument carries.
            var apiDocumentCatalog = 
                Session.Objects.Get<APIDocumentCatalog>(
                    CreateIdentifier(documentCatalog.ObjectId, IdentifiableObjectType.DocumentCatalog));
            
            if (apiDocumentCatalog is null)
            {
                throw DataNotFoundException.DocumentCatalog();
            }
            
            // Both assignments run inside one Repository.Transaction call, and the mapping below
            // happens after it returns.
            Repository.Transaction(Session, () =>
            {
                // A null Name keeps the stored name, while any non-null value is written, even an
                // empty string.
                if (documentCatalog.Name is not null)
                {
                    apiDocumentCatalog.Name = documentCatalog.Name;
                }

                // IsEntry is nullable: null leaves the flag unchanged, and true or false is
                // written.
                if (documentCatalog.IsEntry != null)
                {
                    apiDocumentCatalog.IsEntry = documentCatalog.IsEntry.Value;
                }
            });
            
            // The result is mapped from the edited API object, not from the argument, so it
            // reflects the values the object now holds.
            var destinationClassificationBuff = Map<APIDocumentCatalog, DocumentCatalog>(apiDocumentCatalog);
            Map(apiDocumentCatalog, destinationClassificationBuff);

            return destinationClassificationBuff;

        }, cancellationToken);
    }

    #region IDocumentCatalogDataService

    /// <summary>
    /// Converts the data object to the web model type through the same mapper.
    /// </summary>
    private IWebDocumentCatalog ToModel(DocumentCatalog catalog) => Map<DocumentCatalog, Web.Api.Data.Models.Classification.DocumentCatalog>(catalog);

    /// <summary>
    /// The web type id is cast by numeric value to the data enum.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
        => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

    async Task<IWebDocumentCatalog> ILocateableDataService<IWebDocumentCatalog>.GetByLocationAsync(string location,
        CancellationToken cancellationToken)
        => ToModel(await GetByLocationAsync(location, cancellationToken));

    /// <summary>
    /// The lookup uses the identifier's own TypeId and asks for an ILocateableApiObject, so it
    /// accepts any locatable object, not only catalogs. A missing object throws
    /// DataNotFoundException.ApiObject().
    /// </summary>
    Task<string> ILocateableDataService<IWebDocumentCatalog>.GetDefaultLocationAsync(IWebIdentifiable identifier,
        CancellationToken cancellationToken)
        => Run(() => (Session.Objects.Get<Welletec.Polynom.Api.ILocateableApiObject>(
                CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
            ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

    async Task<IWebDocumentCatalog> IBaseDataService<IWebDocumentCatalog>.GetByIdAsync(IGetByIdRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

    async Task<IWebDocumentCatalog> IDocumentCatalogDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
        => ToModel(await GetByUidAsync(uid, cancellationToken));

    /// <summary>
    /// Only request.ObjectId is read, and it is taken as the id of a reference.
    /// </summary>
    async Task<IWebDocumentCatalog> IDocumentCatalogDataService.GetByReferenceAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByReferenceAsync(request.ObjectId, cancellationToken));

    /// <summary>
    /// Absent request fields become null here: Name through GetValueOrDefault(null!), and IsEntry
    /// when it has no value. EditAsync then leaves those fields untouched.
    /// </summary>
    async Task<IWebDocumentCatalog> IDocumentCatalogDataService.UpdateAsync(IUpdateDocumentCatalogRequest request,
        CancellationToken cancellationToken)
        => ToModel(await EditAsync(new DocumentCatalog
        {
            ObjectId = request.ObjectId,
            TypeId = IdentifiableObjectType.DocumentCatalog,
            Name = request.Name.GetValueOrDefault(null!),
            IsEntry = request.IsEntry.HasValue ? request.IsEntry.Value : null
        }, cancellationToken));

    #endregion
}
