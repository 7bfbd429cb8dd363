/*
 * Serves reference objects from Session.Objects to the web layer: lookups by location, identifier,
 * GUID or entry ownership, plus listing, counting, entry listing, creation, deletion and update.
 * Most read paths pass the found IReference through Map. Map uses the mapper for the base model,
 * then Fill sets icon codes and paths on the document and viewpoint catalogs; GetByUidAsync maps
 * without Fill. Each public interface method does its work through the base Run helper, writes go
 * through Transaction, and a missing object is reported as DataNotFoundException, mostly through
 * its Reference or ApiObject factories.
 */
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;
using Reference = Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data.ReferenceModel;
using IWebReference = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IReference;
using IWebClassifiableObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassifiableObject;
using IContractsId = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using WebClassifiableObject = Welletec.Polynom.Web.Api.Data.Models.Classification.ClassifiableObject;
using ModelMaps = Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile.AutoMappingProfile;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <inheritdoc cref="IReferenceRepository"/>
public class ReferenceRepository : Repository, IReferenceDataService
{
    /// <summary>
    /// Инициализирует новый экземпляр <see cref="ReferenceRepository"/>.
    /// </summary>
    /// <param name="logger">Средство логирования.</param>
    /// <param name="mapper">Преобразователь объекта.</param>
    /// <param name="session">Сессия.</param>
    public ReferenceRepository(ILogger<ReferenceRepository> logger, IPolynomApiMapper mapper, ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Возвращает средство логирования.
    /// </summary>
    public ILogger<ReferenceRepository> Logger { get; }

    public static List<NamedObject> GetPath(IReference reference, IPolynomApiMapper mapper)
    {
        return mapper.Map(new List<IApiObject>());
    }

    /// <summary>
    /// Completes an already mapped reference in place and returns that same instance; both
    /// arguments must be non-null. Both catalogs receive the same path: the named list converted
    /// from a one-element list holding the source itself. For a reference R, each catalog therefore
    /// gets a path with one entry, for R. A catalog that is null on the destination is skipped,
    /// while the reference's own icon code is always set.
    /// </summary>
    private Reference Fill(IReference source, Reference destination)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(destination);

        var path = ModelMaps.ToNamedList(Mapper.Map(new List<IApiObject> { source }));

        if (destination.DocumentCatalog is not null)
        {
            destination.DocumentCatalog.IconCode = Mapper.MapIconCode(source.DocumentCatalog);
            destination.DocumentCatalog.Path = path;
        }

        if (destination.ViewpointCatalog is not null)
        {
            destination.ViewpointCatalog.IconCode = Mapper.MapIconCode(source.ViewpointCatalog);
            destination.ViewpointCatalog.Path = path;
        }

        destination.IconCode = Mapper.MapIconCode(source);

        return destination;
    }

    private Reference Map(IReference source)
    {
        var destination = Map<IReference, Reference>(source);
        return Fill(source, destination);
    }

    /// <summary>
    /// This overload is for a destination created elsewhere: Fill updates it in place, and the
    /// returned instance, which is the same object, is discarded.
    /// </summary>
    private void Map(IReference source, Reference destination)
    {
        _ = Fill(source, destination);
    }

    /// <summary>
    /// Picks the mapper overload from the entry's runtime kind, testing ICatalog, IGroup,
    /// IDocumentCatalog and IDocumentGroup in that order. An entry that implements several of these
    /// uses the first match. An entry of none of these kinds throws TypeInitializationException.
    /// The path always comes from ClassificationObjectRepository.GetPath.
    /// </summary>
    private ClassifiableObject MapReferenceEntry(IReferenceEntry referenceEntry)
    {
        ClassifiableObject? destination = null;
        if (referenceEntry is ICatalog catalog)
        {
            destination = Mapper.Map<ICatalog, ClassifiableObject>(catalog);
        }
        else if (referenceEntry is IGroup group)
        {
            destination = Mapper.Map<IGroup, ClassifiableObject>(group);
        }
        else if (referenceEntry is IDocumentCatalog documentCatalog)
        {
            destination = Mapper.Map<IDocumentCatalog, ClassifiableObject>(documentCatalog);
        }
        else if (referenceEntry is IDocumentGroup documentGroup)
        {
            destination = Mapper.Map<IDocumentGroup, ClassifiableObject>(documentGroup);
        }

        if (destination is null)
        {
            throw new TypeInitializationException("ClassifiableObject", null);
        }

        destination.Path = ClassificationObjectRepository.GetPath(referenceEntry, Mapper);
        return destination;
    }

    /// <inheritdoc/>
    public async Task<IWebReference> GetByLocationAsync(string location, CancellationToken cancellationToken = default)
    {
        // Locate's result must be an IReference. Null or any other object throws the ApiObject
        // variant of DataNotFoundException, not the Reference variant that identifier lookups use.
        return await Run(() => Session.Objects.Locate(location) is IReference reference
            ? Map(reference)
            : throw DataNotFoundException.ApiObject(), cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IWebReference> GetByIdAsync(IGetByIdRequest identifier, CancellationToken cancellationToken = default)
    {
        return await Run(() => Map(GetReference(identifier)), cancellationToken);
    }

    /// <inheritdoc/>
    public Task<string> GetDefaultLocationAsync(IContractsId identifier, CancellationToken cancellationToken = default)
    {
        return Run(() => GetReference(identifier).GetDefaultLocation(), cancellationToken);
    }

    /// <summary>
    /// Shared by GetByIdAsync and GetDefaultLocationAsync. TypeId is cast to int for
    /// CreateIdentifier, and a miss throws DataNotFoundException.Reference.
    /// </summary>
    private IReference GetReference(IContractsId identifier)
    {
        return Session.Objects.Get<IReference>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
            ?? throw DataNotFoundException.Reference();
    }

    /// <inheritdoc/>
    public async Task<IWebReference> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws on an id that is not in GUID form, before any lookup happens.
            var guid = Guid.Parse(request.Id);
            // An object that has this GUID but is not a reference counts as not found.
            var reference = Session.Objects.Get<IAbleToHaveId>(guid) as IReference;

            return reference is null ? throw new DataNotFoundException() : Map<IReference, Reference>(reference);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<List<IWebReference>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            List<IWebReference> result = new();
            var allReferences = Session.Objects.AllReferences;
            // A null collection gives an empty list rather than an error.
            if (allReferences is null)
            {
                return result;
            }

            foreach (var reference in allReferences)
            {
                // A reference is returned only when its document catalog, viewpoint catalog and
                // catalogs are all non-null; any other reference is left out without notice. The
                // list can therefore be shorter than CountAsync, which counts every entry of
                // AllReferences.
                if (reference.DocumentCatalog is not null &&
                    reference is not null &&
                    reference.ViewpointCatalog is not null &&
                    reference.Catalogs is not null)
                {
                    result.Add(Map(reference));
                }
            }

            return result;
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<List<IWebClassifiableObject>> GetEntriesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            List<IWebClassifiableObject> result = new();
            var reference = Session.Objects.Get<IReference>(CreateIdentifier(request.ObjectId, (int)request.TypeId));
            if (reference is null)
            {
                throw DataNotFoundException.Reference();
            }

            var referenceEntries = reference.Entries;

            // A missing reference throws, but a reference whose entry collection is null or empty
            // gives an empty list.
            if (referenceEntries is null || referenceEntries.Count == 0)
            {
                return result;
            }

            // Each entry is mapped twice: first to the data-source ClassifiableObject with its
            // path, then to the web ClassifiableObject model.
            result.AddRange(referenceEntries.Select(MapReferenceEntry).Select(Mapper.Map<WebClassifiableObject>));

            return result;
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<int> CountAsync(CancellationToken cancellationToken = default)
    {
        return await Run(() => Session.Objects.AllReferences.Count, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IWebReference> GetOwnerReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Any object type is accepted here, and a miss throws the ApiObject variant rather
            // than Reference.
            var entry = Session.Objects.Get(CreateIdentifier(request.ObjectId, (int)request.TypeId))
                ?? throw DataNotFoundException.ApiObject();
            // The reference that holds the object among its entries.
            var owner = Session.Objects.AllReferences.FirstOrDefault(r =>
                r.Entries.Any(e => e.ObjectId == entry.ObjectId && e.ObjectType == entry.ObjectType));
            // Matching needs both ObjectId and ObjectType to agree. References are scanned in
            // order and the first that contains the object wins; if none does,
            // DataNotFoundException.Reference is thrown.
            return owner is null ? throw DataNotFoundException.Reference() : Map(owner);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IWebReference> CreateAsync(ICreateReferenceRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The reference is created inside Transaction and mapped after it returns. This
            // Transaction call is given no cancellation token, unlike the delete and update paths.
            var newReference = Transaction(Session, () => Session.Objects.CreateReference(request.Name));
            return Map(newReference);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var referenceToDelete = Session.Objects.Get<IReference>(CreateIdentifier(request.ObjectId, (int)request.TypeId));
            if (referenceToDelete is null)
            {
                throw DataNotFoundException.Reference();
            }

            // Existence is checked before the transaction, so a missing reference throws without
            // opening one.
            Transaction(Session, () => { referenceToDelete.Delete(); }, cancellationToken);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IWebReference> UpdateAsync(IUpdateReferenceRequest reference, CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                var apiReference = Session.Objects.Get<IReference>(CreateIdentifier(reference.ObjectId, (int)reference.TypeId));
                if (apiReference is null)
                {
                    throw DataNotFoundException.Reference();
                }

                Transaction(
                    Session,
                    () =>
                    {
                        // A field is written only when the request gives a usable value; a null or
                        // empty name, a null description or an icon code of 0 leaves the current
                        // value as it is. For example, a request with Name "A" and IconCode 0
                        // renames the reference but keeps its icon.
                        if (!string.IsNullOrEmpty(reference.Name.GetValueOrDefault()))
                        {
                            apiReference.Name = reference.Name.Value;
                        }

                        // The description is not on IReference itself, so it is set through the
                        // IAbleToHaveRtfDescription cast and its Description.Value.
                        if (reference.Description.GetValueOrDefault() is not null)
                        {
                            ((IAbleToHaveRtfDescription)apiReference).Description.Value = reference.Description.Value;
                        }

                        if (reference.IconCode.GetValueOrDefault() != 0)
                        {
                            apiReference.IconCode = reference.IconCode.Value;
                        }
                     },
                    cancellationToken);

                // The response is mapped from the same object after the transaction returns, so it
                // carries the updated values.
                return Map(apiReference);
            },
            cancellationToken);
    }
}
