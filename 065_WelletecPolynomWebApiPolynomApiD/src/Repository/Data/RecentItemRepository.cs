/*
 * Exposes the current user's recent-items list, held in
 * Session.SecurityManager.CurrentUser.Options.Recent. Reading maps each entry to an Element with
 * its icon, applicability and owner-group path, and the explicit interface version turns those
 * Elements into RecentItem models with access flags. Adding and removing first resolve the
 * identifier to an IAbleToBeRecent through Session.Objects, then change the list with PushRecent
 * or RemoveRecent inside the base Transaction helper. The IWebIdentifiable overloads only rebuild
 * the identifier from ObjectId and TypeId and delegate to the IdentifiableObject overloads.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IRecentItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IRecentItem;
using RecentItem = Welletec.Polynom.Web.Api.Data.Models.Classification.RecentItem;
using AccessRights = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.AccessRights;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <inheritdoc cref="IRecentItemDataService"/>
public class RecentItemRepository : Repository<NamedObject>, IRecentItemDataService
{
    /// <summary>
    /// Инициализирует новый экземпляр <see cref="RecentItemRepository"/>.
    /// </summary>
    /// <param name="logger">Средство логирования.</param>
    /// <param name="mapper">Преобразователь объекта.</param>
    /// <param name="session">Сессия.</param>
    public RecentItemRepository(ILogger<RecentItemRepository> logger, IPolynomApiMapper mapper, ISession session)
        : base(mapper, session)
    {
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<Element>> GetRecentItems(CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var result = new List<Element>();
            // Results follow the order in which Options.Recent enumerates its entries, and an
            // empty list gives an empty result.
            foreach (var recent in Session.SecurityManager.CurrentUser.Options.Recent)
            {
                var item = Map<IAbleToBeRecent, Element>(recent);
                item.IconCode = Mapper.MapIconCode(recent);
                item.Applicability = Mapper.MapApplicability(recent);
                // The IMultiCatalogedItem case is tested first, so an object that also implements
                // IElement takes that branch. Any other kind keeps the Path that Map already set.
                item.Path = recent switch
                {
                    IMultiCatalogedItem multiCatalogedItem => Mapper.Map(multiCatalogedItem.OwnerGroup.GetPath()),
                    IElement element => Mapper.Map(element.OwnerGroup.GetPath()),
                    _ => item.Path,
                };

                result.Add(item);
            }

            return result;
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task AddRecentItem(IdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // A null lookup ends in DataNotFoundException before any transaction is started.
            var recentItem = Session.Objects.Get<IAbleToBeRecent>(CreateIdentifier(identifier));
            if (recentItem is null)
            {
                throw new DataNotFoundException();
            }

            // The push runs inside Transaction and gets the same cancellation token as the outer
            // Run.
            Transaction(Session, () => { Session.SecurityManager.CurrentUser.Options.PushRecent(recentItem); }, cancellationToken);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task RemoveRecentItem(IdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // The item is checked for existence first, so an unknown identifier throws without
            // opening a transaction.
            var recentItem = Session.Objects.Get<IAbleToBeRecent>(CreateIdentifier(identifier));
            if (recentItem is null)
            {
                throw new DataNotFoundException();
            }

            Transaction(Session, () => { Session.SecurityManager.CurrentUser.Options.RemoveRecent(recentItem); }, cancellationToken);
        }, cancellationToken);
    }

    /// <inheritdoc/>
    async Task<List<IRecentItem>> IRecentItemDataService.GetRecentItems(CancellationToken cancellationToken)
    {
        // This reuses the public GetRecentItems, so the list is read in one Run and the access
        // check happens in a second Run.
        var items = await GetRecentItems(cancellationToken);
        return await Run(() => items.Select(item =>
        {
            var recentItem = Map<Element, RecentItem>(item);
            // WriteAccess is true only when the object is found again and reports write access. A
            // missing object yields false, so it ends up with Read rights.
            recentItem.WriteAccess = Session.Objects.Get<IApiObject>(CreateIdentifier(item))?.WriteAccess == true;
            recentItem.AccessRight = recentItem.WriteAccess ? AccessRights.Write : AccessRights.Read;
            return (IRecentItem)recentItem;
        }).ToList(), cancellationToken);
    }

    /// <inheritdoc/>
    public Task AddRecentItem(IWebIdentifiable identifier, CancellationToken cancellationToken = default)
        => AddRecentItem(IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId), cancellationToken);

    /// <inheritdoc/>
    public Task RemoveRecentItem(IWebIdentifiable identifier, CancellationToken cancellationToken = default)
        => RemoveRecentItem(IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId), cancellationToken);
}
