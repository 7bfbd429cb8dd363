using Microsoft.Extensions.Logging;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Icons;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using ModelIf = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using WebModels = Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
///     Репозиторий связей элементов
/// </summary>
public class LinkRepository : Repository, ILinkDataService
{
    public ILogger<LinkRepository> Logger { get; }

    public LinkRepository(ILogger<LinkRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    /// <inheritdoc />
    public Task<ModelIf.ILink> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        => Run(() => MapLink(Session.Objects.Get<ILink>(CreateIdentifier(request.ObjectId, (int)request.TypeId))
                             ?? throw DataNotFoundException.ApiObject()), cancellationToken);

    /// <inheritdoc />
    public Task<List<ModelIf.ILink>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var element = Session.Objects.Get<IElement>(CreateIdentifier(request.ObjectId, (int)request.TypeId))
                          ?? throw DataNotFoundException.Element();
            return element.Links.Select(MapLink).ToList();
        }, cancellationToken);

    /// <inheritdoc />
    public Task<List<ModelIf.ILinkedElement>> GetLinkedElementsAsync(ILinkedElementsRequest request, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var element = Session.Objects.Get<IElement>(CreateIdentifier(request.Element!.ObjectId, (int)request.Element.TypeId))
                          ?? throw DataNotFoundException.Element();
            var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(CreateIdentifier(request.LinkDefinitionEnd!.ObjectId, (int)request.LinkDefinitionEnd.TypeId))
                                    ?? throw DataNotFoundException.LinkDefinitionEnd();
            // The link of the element at this end lists the items at the other end.
            var link = linkDefinitionEnd.GetLink(element);
            if (link == null)
                return new List<ModelIf.ILinkedElement>();
            return link.LinkedItems.AsEnumerable()
                .Select(item => item.LinkedElement)
                .Where(linked => linked != null)
                .Select(linked =>
                {
                    var linkedElement = Map<IElement, WebModels.LinkedElement>(linked);
                    linkedElement.IconCode = Mapper.MapIconCode(linked);
                    return (ModelIf.ILinkedElement)linkedElement;
                })
                .ToList();
        }, cancellationToken);

    private ModelIf.ILink MapLink(ILink link)
    {
        var result = Map<ILink, WebModels.Link>(link);
        result.LinkedItemsCount = result.LinkedItems.Count;
        return result;
    }

    private static bool MultiplicityIsOne(ILinkDefinitionEnd linkDefinitionEnd)
    {
        var multiplicity = linkDefinitionEnd.Multiplicity;
        return multiplicity == LinkEndMultiplicity.ZeroOrOne || multiplicity == LinkEndMultiplicity.One;
    }

    /// <summary>
    ///     Иконка связи по кратностям её концов
    /// </summary>
    public static IconCodes GetIconForLink(ILinkDefinitionEnd thisEnd)
    {
        var oppositEnd = thisEnd.OtherEnd;
        // If either end has no multiplicity, no icon is shown.
        if (thisEnd.Multiplicity == LinkEndMultiplicity.None || oppositEnd.Multiplicity == LinkEndMultiplicity.None)
            return IconCodes.None;

        if (MultiplicityIsOne(thisEnd))
            return MultiplicityIsOne(oppositEnd) ? IconCodes.IconOneToOne : IconCodes.IconManyToOne;

        return MultiplicityIsOne(oppositEnd) ? IconCodes.IconOneToMany : IconCodes.IconManyToMany;
    }
}
