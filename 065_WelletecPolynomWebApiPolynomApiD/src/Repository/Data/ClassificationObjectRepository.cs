/*
 * Reads classification objects (references, catalogs, groups, elements, documents, viewpoints and
 * multi-cataloged items) from the Polynom API session and turns them into ClassificationObject
 * values with entity, path, applicability and icon code filled in. The static Map method picks a
 * route by the object's runtime type. Multi-cataloged items take their name, applicability and
 * entity from their group property owner. Every other object is mapped per type, and its path
 * comes from the static GetPath of the matching per-type repository. The public async methods do
 * their session lookups inside Run and throw DataNotFoundException when nothing is found, and the
 * explicit IClassificationObjectDataService members convert web identifiers, call those methods
 * and map the results into web models.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.ClassificationObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using IWebClassificationObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassificationObject;
using IWebClassifiableObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassifiableObject;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebNamedObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using IWebLocateableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.ILocateableObject;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using ModelMaps = Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile.AutoMappingProfile;

/// <summary>
/// Репозиторий <inheritdoc cref="ClassificationObject" path="/summary"/>.
/// </summary>
public class ClassificationObjectRepository : BaseRepository<ClassificationObject>, IClassificationObjectDataService
{
    /// <summary>
    /// Логгер.
    /// </summary>
    public ILogger<ClassificationObjectRepository> Logger { get; }

    /// <summary>
    /// Репозиторий <inheritdoc cref="ClassificationTree" path="/summary"/>.
    /// </summary>
    public IClassificationTreeDataService ClassificationTreeRepository { get; }

    /// <inheritdoc cref="ClassificationObjectRepository"/> 
    public ClassificationObjectRepository(
        ILogger<ClassificationObjectRepository> logger,
        IPolynomApiMapper mapper,
        IClassificationTreeDataService classificationTreeRepository,
        ISession session) : base(mapper, session)
    {
        Logger = logger;
        ClassificationTreeRepository = classificationTreeRepository;
    }
    /// <summary>
    /// Handles an item placed in a group other than its home one. The mapper fills the base fields
    /// first. Name, applicability and entity are then taken from the group property owner rather
    /// than from the item, so the result describes the underlying object, while the icon code still
    /// comes from the item itself.
    /// </summary>
    private static ClassificationObject MapMultiCatalogedItem(IMultiCatalogedItem multiCatalogedItem, IPolynomApiMapper mapper)
    {
        IGroupPropertyOwner groupPropertyOwner = multiCatalogedItem.GroupPropertyOwner;
        ClassificationObject result = mapper.Map<ClassificationObject>(multiCatalogedItem);
        result.Name = groupPropertyOwner.Name;
        result.Path = GetPath(multiCatalogedItem.MultiGroup, mapper);
        // The multi-group is appended after its own path, so it becomes the last path entry and
        // the path ends at the group that holds this item.
        result.Path.Add(mapper.Map<NamedObject>(multiCatalogedItem.MultiGroup));
        result.IconCode = mapper.MapIconCode(multiCatalogedItem);
        result.Applicability = mapper.MapApplicability(groupPropertyOwner);
        result.Entity = mapper.Map<IdentifiableObject>(groupPropertyOwner);
        return result;
    }
    /// <summary>
    /// Maps the viewpoint with the viewpoint-specific profile and gives it the icon code from
    /// GetIconCodeForViewpoint rather than the generic lookup.
    /// </summary>
    private static ClassificationObject MapViewpoint(IViewpoint viewpoint, IPolynomApiMapper mapper)
    {
        ClassificationObject result = mapper.Map<IViewpoint, ClassificationObject>(viewpoint);
        result.IconCode = mapper.GetIconCodeForViewpoint(viewpoint);
        return result;
    }
    private static ClassificationObject MapClassifiableObject(IApiObject apiObject, IPolynomApiMapper mapper)
    {
        // A switch takes the first type pattern that matches, so an object implementing several of
        // these interfaces is mapped by the earliest arm. Any object matching none of them is
        // rejected with ArgumentOutOfRangeException.
        ClassificationObject? result = apiObject switch
        {
            IReference r => mapper.Map<IReference, ClassificationObject>(r),
            ICatalog c => mapper.Map<ICatalog, ClassificationObject>(c),
            IGroup g => mapper.Map<IGroup, ClassificationObject>(g),
            IElement e => mapper.Map<IElement, ClassificationObject>(e),
            IDocumentCatalog dc => mapper.Map<IDocumentCatalog, ClassificationObject>(dc),
            IDocumentGroup dg => mapper.Map<IDocumentGroup, ClassificationObject>(dg),
            IDocument d => mapper.Map<IDocument, ClassificationObject>(d),
            IViewpointCatalog vc => mapper.Map<IViewpointCatalog, ClassificationObject>(vc),
            IViewpointGroup vg => mapper.Map<IViewpointGroup, ClassificationObject>(vg),
            IViewpoint v => MapViewpoint(v, mapper),
            _ => throw new ArgumentOutOfRangeException("Указанный идентификатор не принадлежит объекту классификации.")
        };
        // A null mapping result is reported here as NullReferenceException, before the property
        // assignments below would dereference it.
        if (result is null) throw new NullReferenceException("Ошибка отражения.");
        // These four assignments run after the per-type mapping and overwrite whatever the profile
        // set for entity, path, applicability and icon code.
        result.Entity = mapper.Map<IdentifiableObject>(apiObject);
        result.Path = GetPath(apiObject, mapper);
        result.Applicability = mapper.MapApplicability(apiObject);
        result.IconCode = mapper.MapIconCode(apiObject);
        return result;
    }
    /// <summary>
    /// Выполняет маппинг объекта классификации.
    /// </summary>
    /// <param name="apiObject">Объект из API.</param>
    /// <param name="mapper">Маппер.</param>
    /// <returns>Объект классификации.</returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static ClassificationObject Map(IApiObject apiObject, IPolynomApiMapper mapper)
    {
        ClassificationObject result;
        // Multi-cataloged items are tested first, so they never reach the type switch in
        // MapClassifiableObject.
        if(apiObject is IMultiCatalogedItem multiCatalogedItem)
        {
            result = MapMultiCatalogedItem(multiCatalogedItem, mapper);
        }
        else
        {
            result = MapClassifiableObject(apiObject, mapper);
        }
        return result;
    }
    /// <summary>
    /// Получает путь объекта классификации в формате сущности.
    /// </summary>
    /// <param name="apiObject">Объект из API.</param>
    /// <param name="mapper">Маппер наборов данных.</param>
    /// <returns>Путь до папки.</returns>
    public static List<NamedObject> GetPath(IApiObject apiObject, IPolynomApiMapper mapper)
    {
        // Uses the same arm order as MapClassifiableObject, and each arm delegates to the matching
        // repository's static GetPath. An unknown type gets an empty list here instead of an
        // exception.
        return apiObject switch
        {
            IReference r => ReferenceRepository.GetPath(r, mapper),
            ICatalog c => ElementCatalogRepository.GetPath(c, mapper),
            IGroup g => ElementGroupRepository.GetPath(g, mapper),
            IElement e => ElementRepository.GetPath(e, mapper),
            IDocumentCatalog dc => DocumentCatalogRepository.GetPath(dc, mapper),
            IDocumentGroup dg => DocumentGroupRepository.GetPath(dg, mapper),
            IDocument d => DocumentRepository.GetPath(d, mapper),
            IViewpointCatalog vc => ViewpointCatalogRepository.GetPath(vc, mapper),
            IViewpointGroup vg => ViewpointGroupRepository.GetPath(vg, mapper),
            IViewpoint v => ViewpointRepository.GetPath(v, mapper),
            _ => new List<NamedObject>()
        };
    }
    /// <inheritdoc cref="GetByIdAsync"/>
    public override async Task<ClassificationObject> GetByIdAsync(IIdentifiableObject identifier, 
        CancellationToken cancellationToken = default)
    {
        // The lookup runs inside Run with the caller's cancellation token. A null from the session
        // becomes DataNotFoundException, while a found object that is not a classification object
        // fails in Map with ArgumentOutOfRangeException.
        return await Run(() =>
        {
            IApiObject? result = Session.Objects.Get(CreateIdentifier(identifier));
            if (result is not null)
                return Map(result, Mapper);
            throw new DataNotFoundException();
        }, cancellationToken);
    }
    /// <inheritdoc cref="GetByLocationAsync"/>
    public async Task<ClassificationObject> GetByLocationAsync(string location, 
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Locate resolves a location string to an object, and the same not-found rule applies.
            ILocateableApiObject? result = Session.Objects.Locate(location);
            if (result is not null)
                return Map(result, Mapper);
            throw new DataNotFoundException();
        }, cancellationToken);
    }
    /// <inheritdoc cref="GetByUidAsync"/>
    public async Task<ClassificationObject> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // A uid that is not a valid Guid makes Guid.Parse throw FormatException before the
            // session is queried, so that case does not surface as DataNotFoundException.
            Guid guid = Guid.Parse(uid);
            IAbleToHaveId? result = Session.Objects.Get<IAbleToHaveId>(guid);
            if (result is not null)
                return Map(result, Mapper);
            throw new DataNotFoundException();
        }, cancellationToken);
    }
    /// <inheritdoc cref="GetLocationAsync"/>
    public async Task<string> GetLocationAsync(IIdentifiableObject identifier,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The tree is built with ShowElements so that element nodes can be found by the
            // recursive search below.
            var classificationTree = Session.Objects.CreateClassificationTree(ClassificationTreeOptions.None
                | ClassificationTreeOptions.ShowElements);
            IReadOnlyList<ITreeNode> nodes = classificationTree.FindNodeRecursive(Session.Objects.Get(CreateIdentifier(identifier)));
            // No node found means the object is not in the classification tree. When several nodes
            // match, only the first one is used.
            if (nodes.Count == 0) throw new DataNotFoundException();
            // A node whose object cannot be located is a client error, reported as
            // BadRequestException rather than not-found.
            if (nodes[0].NodeObject is not ILocateableApiObject locateableApiObject) throw BadRequestException.NotLocateableObject();
            return locateableApiObject.GetDefaultLocation();
        }, cancellationToken);
    }
    /// <inheritdoc cref="GetExtraLocationsAsync"/>
    public async Task<List<string?>> GetExtraLocationsAsync(IIdentifiableObject identifier,
        CancellationToken cancellationToken = default)
    {
        // Treats the identifier as an element and collects the Value of each extra location in
        // order. The result list is typed to allow null entries.
        return await Run(() => Session.Objects
            .Get<IElement>(CreateIdentifier(identifier)).ExtraLocations
            .Select(x => x.Value).ToList(), cancellationToken);
    }
    /// <inheritdoc cref="GetParentGroupsAsync"/>
    public async Task<List<ClassificationObject>> GetParentGroupsAsync(IIdentifiableObject identifier,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            IApiObject apiObject = Session.Objects.Get(CreateIdentifier(identifier));
            List<IBaseGroup> parentGroups;
            // Parent groups come straight from a group property owner or, for a multi-cataloged
            // item, from its owner. Any other object yields an empty list.
            if (apiObject is IGroupPropertyOwner groupPropertyOwner)
                parentGroups = groupPropertyOwner.ParentGroups.ToList();
            else if (apiObject is IMultiCatalogedItem multiCatalogedItem)
                parentGroups = multiCatalogedItem.GroupPropertyOwner.ParentGroups.ToList();
            else return new List<ClassificationObject>();
            List<ClassificationObject> result = new();
            foreach (IBaseGroup parentGroup in parentGroups)
            {
                // Each group gets the same field set as in MapClassifiableObject, but without the
                // type switch, so any IBaseGroup is accepted.
                ClassificationObject item = Map<IBaseGroup, ClassificationObject>(parentGroup);
                item.Entity = Mapper.Map<IdentifiableObject>(parentGroup);
                item.IconCode = Mapper.MapIconCode(parentGroup);
                item.Applicability = Mapper.MapApplicability(parentGroup);
                item.Path = GetPath(parentGroup, Mapper);
                result.Add(item);
            }    
            return result;
        }, cancellationToken);
    }

    #region IClassificationObjectDataService

    /// <summary>
    /// Converts the repository ClassificationObject into the web model through the mapper.
    /// </summary>
    private IWebClassificationObject ToModel(ClassificationObject classificationObject)
        => Map<ClassificationObject, Web.Api.Data.Models.Classification.ClassificationObject>(classificationObject);

    /// <summary>
    /// Casts the numeric TypeId straight to IdentifiableObjectType, so the two type numberings must
    /// match.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
        => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

    /// <summary>
    /// Turns a null session result into DataNotFoundException. The batch methods below call this
    /// for every identifier, so a single missing identifier fails the whole request.
    /// </summary>
    private IApiObject GetApiObject(IWebIdentifiable identifier)
        => Session.Objects.Get(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
           ?? throw new DataNotFoundException();

    /// <summary>
    /// The explicit interface members adapt web requests to the methods above and map their results
    /// into web models.
    /// </summary>
    async Task<IWebClassificationObject> IBaseDataService<IWebClassificationObject>.GetByIdAsync(IGetByIdRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

    async Task<IWebClassificationObject> IClassificationObjectDataService.GetByLocationAsync(string location,
        CancellationToken cancellationToken)
        => ToModel(await GetByLocationAsync(location, cancellationToken));

    async Task<IWebClassificationObject> IClassificationObjectDataService.GetByUidAsync(string uid,
        CancellationToken cancellationToken)
        => ToModel(await GetByUidAsync(uid, cancellationToken));

    Task<string> IClassificationObjectDataService.GetLocationAsync(IWebIdentifiable identifier,
        CancellationToken cancellationToken)
        => GetLocationAsync(ToIdentifier(identifier), cancellationToken);

    /// <summary>
    /// The default location of each object asked for.
    /// </summary>
    Task<IGetLocationsResponse> IClassificationObjectDataService.GetLocationsAsync(IGetLocationsRequest request,
        CancellationToken cancellationToken)
        => Run<IGetLocationsResponse>(() => new Web.Api.Data.Responses.ClassificationObject.GetLocationsResponse
        {
            Objects = request.Identifiers.Select(identifier =>
            {
                // Each requested object is looked up. One that cannot be located gets an empty
                // location instead of an error, and applicability is converted between the two
                // enums through its int value.
                var apiObject = GetApiObject(identifier);
                return (IWebLocateableObject)new Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.LocateableObject
                {
                    ObjectId = identifier.ObjectId,
                    TypeId = identifier.TypeId,
                    Location = apiObject is ILocateableApiObject locateable ? locateable.GetDefaultLocation() : string.Empty,
                    Applicability = (Web.Api.Data.Interfaces.Enums.Applicability)(int)Mapper.MapApplicability(apiObject)
                };
            }).ToList()
        }, cancellationToken);

    /// <summary>
    /// Keeps the parent groups in the order they were returned and converts each one to the web
    /// model.
    /// </summary>
    async Task<List<IWebClassificationObject>> IClassificationObjectDataService.GetParentGroupsAsync(
        IWebIdentifiable identifier, CancellationToken cancellationToken)
        => (await GetParentGroupsAsync(ToIdentifier(identifier), cancellationToken)).Select(ToModel).ToList();

    /// <summary>
    /// One path per group the object is classified in: the group's own path followed by the group.
    /// </summary>
    async Task<List<List<IWebNamedObject>>> IClassificationObjectDataService.GetMultiClassificationPathsAsync(
        IIdentifierRequest request, CancellationToken cancellationToken)
        => (await GetParentGroupsAsync(ToIdentifier(request), cancellationToken))
            .Select(group =>
            {
                // The path starts with the group's own path. When the group's entity has a nonzero
                // ObjectId, the last entry uses the entity ids with the group name. For example,
                // an entity with ObjectId 42 gives a final entry with ObjectId 42, the entity's
                // TypeId and the group's name. Otherwise the group itself is appended.
                var path = ModelMaps.ToNamedList(group.Path);
                path.Add(ModelMaps.ToNamed(group.Entity is { ObjectId: not 0 } ? new NamedObject
                {
                    ObjectId = group.Entity.ObjectId, TypeId = group.Entity.TypeId, Name = group.Name
                } : group)!);
                return path;
            })
            .ToList();

    /// <summary>
    /// The element with the groups it is classified in besides its own.
    /// </summary>
    async Task<ILinkedElement> IClassificationObjectDataService.GetMultiClassificationElementsAsync(
        IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The element is loaded first, so a missing element throws DataNotFoundException before
        // its parent groups are looked up. The two calls run as separate Run invocations.
        var element = await GetByIdAsync(ToIdentifier(request), cancellationToken);
        var groups = await GetParentGroupsAsync(ToIdentifier(request), cancellationToken);
        var result = Map<ClassificationObject, Web.Api.Data.Models.Links.LinkedElement>(element);
        // Every parent group is listed as a multi-cataloged item, mapped to the web classification
        // model.
        result.MultiCatalogedItems = groups
            .Select(IWebClassifiableObject (group) => Map<ClassificationObject, Web.Api.Data.Models.Classification.ClassificationObject>(group))
            .ToList();
        return result;
    }

    /// <summary>
    /// The current user's rights on each object: write when the object may be written, read otherwise.
    /// </summary>
    Task<List<IClassificationAccessRight>> IClassificationObjectDataService.GetAccessRightsAsync(IAccessRightsRequest request,
        CancellationToken cancellationToken)
        => Run(() => request.Identifiers.Select(IClassificationAccessRight (identifier) =>
        {
            // Each requested object is loaded, and a missing one fails the whole list. WriteAccess
            // true gives Write, and false gives Read.
            var apiObject = GetApiObject(identifier);
            return new Web.Api.Data.Models.Security.ClassificationAccessRight
            {
                ObjectId = identifier.ObjectId,
                TypeId = identifier.TypeId,
                AccessRight = apiObject.WriteAccess
                    ? Web.Api.Data.Interfaces.Enums.AccessRights.Write
                    : Web.Api.Data.Interfaces.Enums.AccessRights.Read
            };
        }).ToList(), cancellationToken);

    /// <summary>
    /// Sets the class id of a catalog or group.
    /// </summary>
    Task IClassificationObjectDataService.UpdateClassId(IUpdateClassIdRequest request, CancellationToken cancellationToken)
        => Run(() =>
        {
            // A missing object throws DataNotFoundException from GetApiObject. An object that
            // cannot hold a class id throws DataNotFoundException.InvalidType.
            if (GetApiObject(request) is not IAbleToHaveClassId classIdOwner)
                throw DataNotFoundException.InvalidType();
            // The assignment runs inside a session transaction, so the change to the class id goes
            // through the API's transaction handling.
            Repository.Transaction(Session, () => classIdOwner.ClassId = request.ClassId);
        }, cancellationToken);

    #endregion
}
