/*
 * Declares the asynchronous data-access contract for restricted lists, on top of the generic
 * IRepository over IRestrictedList. Lookups by id or code return a single list, while general and
 * per-user listings return IPaginatedList pages. Role, owner, statistics and property-owner
 * queries are keyed by an IIdentifierRequest. The writes cover creation, update, owners, role
 * items, per-item settings and deletion. Every method here has a CancellationToken that defaults
 * when omitted.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IRestrictedListRepository: IRepository<IRestrictedList>
{
    Task<IRestrictedList> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    Task<IRestrictedList> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default);

    Task<IPaginatedList<IRestrictedList>> GetAllAsync(IGetAllRestrictedListRequest request,
        CancellationToken cancellationToken = default);

    Task<IPaginatedList<IRestrictedList>> GetByUserAsync(IGetByUserRestrictedListRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike GetAllAsync and GetByUserAsync, this query and the owner and statistics queries below
    /// return a whole List rather than an IPaginatedList, so their results arrive unpaged.
    /// </summary>
    Task<List<IIdentifiableObject>> GetRoleItemsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<IRestrictedListRole> GetRoleItemAsync(IGetRoleItemRestrictedListRequest request, CancellationToken cancellationToken = default);

    Task<List<IIdentifiableObject>> GetOwnersAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<IIdentifiableObject>> GetStatisticsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<IRestrictedListGroupPropertyOwnerItem>> GetByPropertyOwnerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Carries no data besides the token, so the new list's contents come from the implementation,
    /// and this interface can change them only through later calls such as UpdateAsync.
    /// </summary>
    Task<IRestrictedList> CreateAsync(CancellationToken cancellationToken = default);

    Task<IRestrictedList> UpdateAsync(IUpdateRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns no data, so the resulting owner set is visible only through GetOwnersAsync; the same
    /// holds for RemoveOwnerAsync.
    /// </summary>
    Task AddOwnerAsync(IAddOwnerRestrictedListRequest request, CancellationToken cancellationToken = default);

    Task RemoveOwnerAsync(IRemoveOwnerRestrictedListRequest request, CancellationToken cancellationToken = default);

    Task<IRestrictedListRole> UpdateRoleItemAsync(IUpdateRoleRestrictedListRequest request, CancellationToken cancellationToken = default);

    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the same item type that GetByPropertyOwnerAsync lists, so one set item matches one
    /// entry of that list.
    /// </summary>
    Task<IRestrictedListGroupPropertyOwnerItem> SetItemAsync(ISetItemRestrictedListRequest request, CancellationToken cancellationToken = default);
}
