using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <inheritdoc cref="IReferenceRepository"/>
public class ReferenceRepository : LocateableObjectRepository<Reference>, IReferenceRepository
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

    /// <summary>
    /// Always returns the mapping of an empty list, whatever reference is passed; the reference
    /// argument is not read.
    /// </summary>
    public static List<NamedObject> GetPath(IReference reference, IPolynomApiMapper mapper)
    {
        return mapper.Map(new List<IApiObject>());
    }

    private Reference Fill(IReference source, Reference destination)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(destination);

        // The path is the single-item list made of the reference itself, and both nested catalogs
        // share this one list instance.
        var path = Mapper.Map(new List<IApiObject> { source });

        // The nested catalogs are filled only when the mapping produced them; a null catalog on
        // the destination is left null.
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

    private void Map(IReference source, Reference destination)
    {
        _ = Fill(source, destination);
    }

    /// <summary>
    /// Only catalogs, groups, document catalogs and document groups can be mapped; the checks run
    /// in this order, so an entry matching several interfaces takes the first branch.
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
            // Any other entry type stops the whole listing with an exception, so one unexpected
            // entry fails the request.
            throw new TypeInitializationException("ClassifiableObject", null);
        }

        destination.Path = ClassificationObjectRepository.GetPath(referenceEntry, Mapper);
        return destination;
    }

    /// <inheritdoc/>
    public override async Task<Reference?> GetByLocationAsync(string location, CancellationToken cancellationToken = default)
    {
        return await GetLocateableObjectAsync<IReference>(location, Map, cancellationToken);
    }

    /// <inheritdoc/>
    public override async Task<Reference?> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        return await GetByIdentifierAsync<IReference>(identifier, Map, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<Reference?> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws on a malformed uid, so bad input fails with a format error rather
            // than not found.
            var guid = Guid.Parse(uid);
            var reference = Session.Objects.Get<IReference>(guid);

            // Unlike the other getters, this uses the plain mapping, so icon codes and catalog
            // paths are not filled.
            return reference is null ? throw new DataNotFoundException() : Map<IReference, Reference>(reference);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<Reference>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            List<Reference> result = new();
            var allReferences = Session.Objects.AllReferences;
            if (allReferences is null)
            {
                return result;
            }

            foreach (var reference in allReferences)
            {
                // References missing a document catalog, viewpoint catalog or catalogs list are
                // skipped instead of being mapped partially.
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
    public async Task<IReadOnlyList<ClassifiableObject>> GetReferenceEntriesAsync(int referenceId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            List<ClassifiableObject> result = new();
            var reference = Session.Objects.Get<IReference>(CreateIdentifier(referenceId, IdentifiableObjectType.Reference));
            if (reference is null)
            {
                throw DataNotFoundException.Reference();
            }

            var referenceEntries = reference.Entries;

            // A null or empty entry list yields an empty result, not an error.
            if (referenceEntries is null || referenceEntries.Count == 0)
            {
                return result;
            }

            result.AddRange(referenceEntries.Select(MapReferenceEntry));

            return result;
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<int> CountAsync(CancellationToken cancellationToken = default)
    {
        // Counts every reference, including those that the full listing skips, so the count can
        // exceed the listed items.
        return await Run(() => Session.Objects.AllReferences.Count, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<Reference> CreateAsync(string name, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Creation runs in a transaction; mapping happens after commit so the result reflects
            // the stored reference.
            var newReference = Transaction(Session, () => Session.Objects.CreateReference(name));
            return Map(newReference);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task DeleteAsync(int referenceId, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var referenceToDelete = Session.Objects.Get<IReference>(CreateIdentifier(referenceId, IdentifiableObjectType.Reference));
            if (referenceToDelete is null)
            {
                throw DataNotFoundException.Reference();
            }

            Transaction(Session, () => { referenceToDelete.Delete(); }, cancellationToken);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<Reference> EditAsync(Reference reference, CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                var apiReference = Session.Objects.Get<IReference>(CreateIdentifier(reference.ObjectId, IdentifiableObjectType.Reference));
                if (apiReference is null)
                {
                    throw DataNotFoundException.Reference();
                }

                Transaction(
                    Session,
                    () =>
                    {
                        // Edits are partial: an empty name, a null description and an icon code of
                        // zero leave the stored value unchanged, so none of them can be set
                        // through this call.
                        if (!string.IsNullOrEmpty(reference.Name))
                        {
                            apiReference.Name = reference.Name;
                        }

                        if (reference.Description is not null)
                        {
                            apiReference.Description.Value = reference.Description;
                        }

                        if (reference.IconCode != 0)
                        {
                            apiReference.IconCode = reference.IconCode;
                        }
                     },
                    cancellationToken);

                // The edited reference is mapped again from the stored object, so the caller gets
                // the stored values rather than its own input.
                return Map(apiReference);
            },
            cancellationToken);
    }
}
