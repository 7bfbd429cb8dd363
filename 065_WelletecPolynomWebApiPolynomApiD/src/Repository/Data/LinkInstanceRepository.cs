using Microsoft.Extensions.Logging;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Responses.LinkInstance;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using ApiDirection = Welletec.Polynom.Api.LinkDefinitionDirection;
using ContractsModels = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using ModelIf = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using WebModels = Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
///     Репозиторий экземпляров связей (записей связей между элементами)
/// </summary>
public class LinkInstanceRepository : Repository, ILinkInstanceDataService
{
    public ILogger<LinkInstanceRepository> Logger { get; }

    public LinkInstanceRepository(ILogger<LinkInstanceRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    private T Get<T>(IIdentifiableObject identifier, Func<DataNotFoundException> notFound) where T : class, IApiObject
        => Session.Objects.Get<T>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId)) ?? throw notFound();

    /// <inheritdoc />
    public Task<ModelIf.ILinkInstance?> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        => Run(() => (ModelIf.ILinkInstance?)Map<ILinkInstance, WebModels.LinkInstance>(
            Session.Objects.Get<ILinkInstance>(Guid.Parse(uid)) ?? throw DataNotFoundException.LinkInstance()), cancellationToken);

    /// <inheritdoc />
    public Task<ModelIf.ILinkInstance?> GetByIdAsync(int linkInstanceId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        => Run(() => (ModelIf.ILinkInstance?)Map<ILinkInstance, WebModels.LinkInstance>(
            Session.Objects.Get<ILinkInstance>(CreateIdentifier(linkInstanceId, (int)typeId)) ?? throw DataNotFoundException.LinkInstance()), cancellationToken);

    /// <inheritdoc />
    public Task<IGetDetailedInfoResponse> GetDetailedInfoAsync(IGetDetailedInfoRequest request, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var sourceEnd = Get<ILinkDefinitionEnd>(request.LinkDefinitionEnd!, DataNotFoundException.LinkDefinitionEnd);
            var destinationEnd = sourceEnd.OtherEnd;
            var direction = sourceEnd.Definition.Direction;
            // The definition's direction reads from its source end; seen from the destination end it is reversed.
            var sourceIsDefinitionSource = sourceEnd.Definition.Source.Equals(sourceEnd);
            if (!sourceIsDefinitionSource && direction is ApiDirection.Forward or ApiDirection.Backward)
                direction = direction == ApiDirection.Forward ? ApiDirection.Backward : ApiDirection.Forward;

            return (IGetDetailedInfoResponse)new GetDetailedInfoResponse
            {
                SourceDirection = (Welletec.Polynom.Web.Api.Data.Interfaces.Enums.LinkDefinitionDirection)(int)direction,
                SourceIsMultiple = sourceEnd.IsMultiple,
                DestinationIsMultiple = destinationEnd.IsMultiple,
                SourceLinkDefinitionEnd = EndRole(sourceEnd),
                DestinationLinkDefinitionEnd = EndRole(destinationEnd),
            };
        }, cancellationToken);

    /// <summary>
    ///     An aggregating end holds the parts: its items are the whole; an end of a plain link is equal to the other.
    /// </summary>
    private static ModelIf.ILinkDefinitionEndRole EndRole(ILinkDefinitionEnd end) => new WebModels.LinkDefinitionEndRole
    {
        ObjectId = end.ObjectId,
        TypeId = IdentifiableObjectType.LinkDefinitionEnd,
        Role = end.Aggregate ? RoleInLinkDefinition.Whole : end.OtherEnd.Aggregate ? RoleInLinkDefinition.Part : RoleInLinkDefinition.Equal,
    };

    /// <inheritdoc />
    public Task<List<IIdentifiableObject>> LinkElementsAsync(IIdentifiableObject linkDefinitionEnd, IIdentifiableObject element,
        List<IIdentifiableObject> elementToLinks, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var end = Get<ILinkDefinitionEnd>(linkDefinitionEnd, DataNotFoundException.LinkDefinitionEnd);
            var thisItem = Get<ILinkable>(element, DataNotFoundException.Linkable);
            var otherItems = elementToLinks.Select(e => Get<ILinkable>(e, DataNotFoundException.Linkable)).ToList();
            // The element sits at the given end, each element to link at the other end.
            return Transaction(Session, () => otherItems
                .Select(other => (IIdentifiableObject)ContractsModels.IdentifiableObject.Create(end.CreateLink(other, thisItem).ObjectId, IdentifiableObjectType.LinkInstance))
                .ToList());
        }, cancellationToken);

    /// <inheritdoc />
    public Task LinkMaterialsAssortmentsAsync(IIdentifiableObject linkDefinitionEnd, IIdentifiableObject element,
        List<IIdentifiableObject> elementToLinks, IIdentifiableObject document, CancellationToken cancellationToken = default)
        => LinkMaterialsAssortmentsAsync(element, elementToLinks, document, cancellationToken);

    /// <inheritdoc />
    public Task LinkMaterialsAssortmentsAsync(IIdentifiableObject element, List<IIdentifiableObject> elementToLinks,
        IIdentifiableObject document, CancellationToken cancellationToken = default)
        // Materials and assortments belong to the part library, which the client API does not serve.
        => Task.FromException(new NotFoundException(ErrorStrings.ComponentLibraryNotFound));

    /// <inheritdoc />
    public Task DeleteLinksAsync(IIdentifiableObject linkDefinitionEnd, IIdentifiableObject element,
        List<IIdentifiableObject> linkedElements, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var end = Get<ILinkDefinitionEnd>(linkDefinitionEnd, DataNotFoundException.LinkDefinitionEnd);
            var thisItem = Get<ILinkable>(element, DataNotFoundException.Linkable);
            var otherItems = linkedElements.Select(e => Get<ILinkable>(e, DataNotFoundException.Linkable)).ToList();
            Transaction(Session, () => otherItems.ForEach(other => end.DeleteLink(other, thisItem)));
        }, cancellationToken);

    /// <inheritdoc />
    public Task AddConceptsAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> concepts, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var instance = Get<ILinkInstance>(linkInstance, DataNotFoundException.LinkInstance);
            var apiConcepts = concepts.Select(c => Get<IConcept>(c, DataNotFoundException.Concept)).ToList();
            Transaction(Session, () => apiConcepts.ForEach(concept => instance.RealizeContract(concept)));
        }, cancellationToken);

    /// <inheritdoc />
    public Task DeleteConceptAsync(IIdentifiableObject linkInstance, IIdentifiableObject concept, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var instance = Get<ILinkInstance>(linkInstance, DataNotFoundException.LinkInstance);
            var apiConcept = Get<IConcept>(concept, DataNotFoundException.Concept);
            Transaction(Session, () => instance.DerealizeContract(apiConcept));
        }, cancellationToken);

    /// <inheritdoc />
    public Task AddPropertiesAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> propertyDefinitions, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var instance = Get<ILinkInstance>(linkInstance, DataNotFoundException.LinkInstance);
            var definitions = propertyDefinitions.Select(d => Get<IPropertyDefinition>(d, DataNotFoundException.PropertyDefinition)).ToList();
            Transaction(Session, () => instance.CreateOwnProperties(definitions));
        }, cancellationToken);

    /// <inheritdoc />
    public Task DeletePropertiesAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> propertyDefinitions, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var instance = Get<ILinkInstance>(linkInstance, DataNotFoundException.LinkInstance);
            var definitions = propertyDefinitions.Select(d => Get<IPropertyDefinition>(d, DataNotFoundException.PropertyDefinition)).ToList();
            Transaction(Session, () => definitions.ForEach(definition => instance.DeleteOwnProperty(definition)));
        }, cancellationToken);
}
