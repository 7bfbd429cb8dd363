/*
 * Serves restricted lists from the Polynom API session to the web layer. It looks objects up in
 * Session.Objects by identifiers built from an id and an object type, and maps the results to
 * repository models with Mapper. Most public methods run their work through the base Run helper
 * with the caller's cancellation token; the owner, role and statistics reads use Task.Run.
 * Creating, updating, deleting, owner changes and switch changes happen inside
 * Transaction(Session, ...), while the other reads do not. The explicit IRestrictedListDataService
 * members unpack request objects, call the public methods, and convert their results to web models
 * with the private ToModel overloads or the base Map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.RestrictedLists;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using IWebRestrictedList = Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists.IRestrictedList;
using IWebRestrictedListRole = Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists.IRestrictedListRole;
using IWebRestrictedListItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists.IRestrictedListGroupPropertyOwnerItem;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using IRestrictedList = Welletec.Polynom.Api.IRestrictedList;
using IRestrictedListRole = Welletec.Polynom.Api.IRestrictedListRole;
using IRestrictedListGroupPropertyOwnerItem = Welletec.Polynom.Api.IRestrictedListGroupPropertyOwnerItem;
using ModelMaps = Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile.AutoMappingProfile;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Each public method has two layers: it resolves API objects and returns repository models
    /// such as RestrictedList and IdentifiableObject, and the interface region wraps these in
    /// web-layer model types.
    /// </summary>
    public class RestrictedListRepository : Repository<RestrictedList>, IRestrictedListDataService
    {
        public RestrictedListRepository(IPolynomApiMapper mapper, ISession session) 
            : base(mapper, session)
        {
        }

        /// <summary>
        /// Both lookups run before AddOwner is called, so a missing list or a missing owner throws
        /// DataNotFoundException before anything changes. The owner is found with the caller's
        /// ownerType rather than the restricted-list type.
        /// </summary>
        public async Task AddOwnerAsync(int objectId, int ownerId, IdentifiableObjectType ownerType, CancellationToken cancellationToken = default)
        {
            await Run(
                () =>
                {
                    Transaction(Session, () =>
                    {
                        // This uses the one-argument CreateIdentifier overload from the region
                        // below, which fixes the type to IdentifiableObjectType.RestrictedList.
                        var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                        var owner = Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? throw DataNotFoundException.GroupPropertyOwner();
                        restrictedList.AddOwner(owner);
                    });
                },
                cancellationToken);
        }

        /// <summary>
        /// The new list is created inside the transaction, and its mapped form is returned. That
        /// result carries the id that callers need for later update calls.
        /// </summary>
        public async Task<RestrictedList> CreateAsync(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    var restrictedList = Session.Objects.CreateRestrictedList("");
                    return Mapper.Map<RestrictedList>(restrictedList);
                });
            },
            cancellationToken);
        }

        /// <summary>
        /// If the list is not found, the method throws before Delete is called.
        /// </summary>
        public async Task DeleteAsync(int objectId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                Transaction(Session, () =>
                {
                    var obj = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                    obj.Delete();
                });
            },
            cancellationToken);
        }

        /// <summary>
        /// The name filter is a case-insensitive substring match under the invariant culture, and
        /// an empty filter keeps every list. Pages are 1-based: pageNumber 3 with pageSize 10 skips
        /// 20 lists and takes the next 10. If either value is zero or negative, paging is skipped
        /// and every matching list is returned.
        /// </summary>
        public async Task<PaginatedList<RestrictedList>> GetAllAsync(int pageNumber, int pageSize, string filterString, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var allLists = Session.Objects.AllRestrictedLists.AsEnumerable();
                if (!string.IsNullOrEmpty(filterString))
                {
                    // The query is not materialized here. The Count below enumerates it once, and
                    // the Select in the result enumerates it again.
                    allLists = allLists.Where(x => x.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)).AsEnumerable();
                }

                // The total counts every list that matches the name filter.
                var totalCount = allLists.Count();

                if (pageNumber > 0 && pageSize > 0)
                {
                    allLists = allLists.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }

                // The PaginatedList receives the caller's pageNumber and pageSize even when paging
                // was skipped.
                return new PaginatedList<RestrictedList>(
                    allLists.Select(Mapper.Map<RestrictedList>).ToList(),
                    totalCount,
                    pageNumber,
                    pageSize);
            },
            cancellationToken);
        }

        /// <summary>
        /// A null result also fails the property pattern, so a missing code and a deleted list both
        /// raise the same restricted-list not-found error.
        /// </summary>
        public async Task<RestrictedList> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The session's by-code cache can still hold a list deleted since: that one is not found either.
                var list = Session.Objects.GetByCode<IRestrictedList>(code) is { State: not Welletec.Polynom.Api.Enums.ObjectState.Deleted } found ? found : throw DataNotFoundException.RestrictedList();
                return Mapper.Map<IRestrictedList, RestrictedList>(list);
            },
            cancellationToken);
        }

        /// <summary>
        /// The id is always treated as a restricted-list id.
        /// </summary>
        public async Task<RestrictedList> GetByIdAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                return Mapper.Map<IRestrictedList, RestrictedList>(restrictedList);
            },
            cancellationToken);
        }

        /// <summary>
        /// The owner is looked up by the given id and type. Only the items switched on (Value true)
        /// are kept, and each one is returned as the identifier of its restricted list rather than
        /// as the item itself.
        /// </summary>
        public async Task<IEnumerable<IdentifiableObject>> GetByPropertyOwnerAsync(int objectId, IdentifiableObjectType objectType, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // The Where and Select are returned unevaluated, so they are enumerated only when
                // the caller reads the result.
                return (Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(objectId, objectType)) ??
                    throw DataNotFoundException.GroupPropertyOwner()).RestrictedListItems
                        .Where(c => c.Value)
                        .Select(c => Mapper.Map<IdentifiableObject>(c.RestrictedList));
            },
            cancellationToken);
        }

        /// <summary>
        /// This works like GetAllAsync, except that it keeps only the lists named in the current
        /// user's restricted-list options.
        /// </summary>
        public async Task<PaginatedList<RestrictedList>> GetByUserAsync(int pageNumber, int pageSize, string filterString, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var allLists = Session.Objects.AllRestrictedLists.AsEnumerable();
                // The options come from the user that Session.SecurityManager reports as current,
                // not from a parameter.
                var optionsLists = Session.SecurityManager.CurrentUser.Options.AdditionalUserOptions.UserOptionsForRestrictedLists.AsEnumerable();

                if (!string.IsNullOrEmpty(filterString))
                {
                    allLists = allLists.Where(x => x.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)).AsEnumerable();
                }

                // The user filter runs before paging, and the total counts all the user's
                // matching lists.
                allLists = allLists.Where(c => optionsLists.Any(x => x.RestrictedList.ObjectId == c.ObjectId)).ToList();
                // The list was materialized just above, so this count does not run the filters a
                // second time.
                var totalCount = allLists.Count();

                // Paging follows the same 1-based rule as GetAllAsync. With 25 matching lists,
                // pageNumber 2 and pageSize 10 return lists 11 through 20, with a total count of
                // 25.
                if (pageNumber > 0 && pageSize > 0)
                {
                    allLists = allLists.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }

                var list = allLists.Select(Mapper.Map<RestrictedList>).ToList();
                return new PaginatedList<RestrictedList>(
                    list,
                    totalCount,
                    pageNumber,
                    pageSize);
            },
            cancellationToken);
        }

        /// <summary>
        /// The result is the list's Owners, each mapped to an IdentifiableObject. The mapping is
        /// deferred until the caller enumerates the result.
        /// </summary>
        public async Task<IEnumerable<IdentifiableObject>> GetOwnersAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                 return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).Owners.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        /// <summary>
        /// A missing list and a missing role item raise different not-found errors. The role is
        /// matched by ObjectId among the list's own RestrictedListRoleItems, so a role id that
        /// belongs to another list is not found.
        /// </summary>
        public async Task<RestrictedListRole> GetRoleAsync(int listId, int roleId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var role = (Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ??
                    throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.FirstOrDefault(c => c.ObjectId == roleId)
                    ?? throw DataNotFoundException.RestrictedListRoleItem();
                return Mapper.Map<RestrictedListRole>(role);
            },
            cancellationToken);
        }

        /// <summary>
        /// Each role item of the list is returned as an identifier only. GetRoleAsync gives the
        /// full role.
        /// </summary>
        public async Task<IEnumerable<IdentifiableObject>> GetRoleItemsAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        /// <summary>
        /// The list's Statistic entries are mapped to identifiers in the same deferred way.
        /// </summary>
        public async Task<IEnumerable<IdentifiableObject>> GetStatisticsAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).Statistic.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        /// <summary>
        /// This mirrors AddOwnerAsync: both objects are resolved first, and only then is
        /// RemoveOwner called.
        /// </summary>
        public async Task RemoveOwnerAsync(int objectId, int ownerId, IdentifiableObjectType ownerType, CancellationToken cancellationToken = default)
        {
            await Run(
                () =>
                {
                    Transaction(Session, () =>
                    {
                        var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                        var owner = Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? throw DataNotFoundException.GroupPropertyOwner();
                        restrictedList.RemoveOwner(owner);
                    });
                },
                cancellationToken);
        }

        /// <summary>
        /// listId picks the restricted list, and ownerId with ownerType pick the group property
        /// owner. The item is the owner's entry whose RestrictedList is that same list object.
        /// </summary>
        public async Task<RestrictedListGroupPropertyOwnerItem> SwitchItemAsync(int ownerId, IdentifiableObjectType ownerType, int listId, bool? value, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    // The list is looked up first, so that the FirstOrDefault below can compare
                    // item lists against it by reference.
                    var list = Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ?? throw DataNotFoundException.RestrictedList();
                    // If the owner has no item for this list, the method raises the
                    // restricted-list not-found error, not a separate item error.
                    var item = (Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? 
                        throw DataNotFoundException.GroupPropertyOwner()).RestrictedListItems.FirstOrDefault(c => c.RestrictedList == list)
                        ?? throw DataNotFoundException.RestrictedList();

                    // A null value leaves the switch unchanged, so the call just returns the
                    // current item.
                    if (value is not null)
                    {
                        item.Value = value.Value;
                    }

                    return Mapper.Map<RestrictedListGroupPropertyOwnerItem>(item);
                });
            },
            cancellationToken);
        }

        /// <summary>
        /// Each argument is optional: a null or empty string leaves that field as it is, and so
        /// does a null isMandatory. Through this method a name, description or code can be
        /// replaced, but it cannot be cleared to an empty string.
        /// </summary>
        public async Task<RestrictedList> UpdateAsync(int objectId, string name, string description, string code, bool? isMandatory, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    // If the list is not found, the method throws before any field is changed.
                    var list = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                    if (!string.IsNullOrEmpty(name))
                    {
                        list.Name = name;
                    }

                    // The description is set through the Value of the list's rich-text
                    // Description, which is reached by casting the list to
                    // IAbleToHaveRtfDescription.
                    if (!string.IsNullOrEmpty(description))
                    {
                        ((IAbleToHaveRtfDescription)list).Description.Value = description;
                    }

                    // The code set here is the same value that GetByCodeAsync searches for.
                    if (!string.IsNullOrEmpty(code))
                    {
                        list.Code = code;
                    }

                    // The mandatory flag is the one field that can be set to false, because its
                    // absence is marked by null rather than by an empty value.
                    if (isMandatory is not null)
                    {
                        list.IsMandatory = isMandatory.Value;
                    }

                    return Mapper.Map<RestrictedList>(list);
                });
            },
            cancellationToken);
        }

        /// <summary>
        /// The role lookup follows the same two-step path as GetRoleAsync. Here a null value leaves
        /// the role's switch unchanged and returns its current state.
        /// </summary>
        public async Task<RestrictedListRole> UpdateRoleAsync(int listId, int roleId, bool? value, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    var role = (Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ?? 
                        throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.FirstOrDefault(c => c.ObjectId == roleId)
                        ?? throw DataNotFoundException.RestrictedListRoleItem();
                    if (value is not null)
                    {
                        role.Value = value.Value;
                    }

                    return Mapper.Map<RestrictedListRole>(role);
                });
            },
            cancellationToken);
        }

        #region IRestrictedListDataService

        /// <summary>The identifier of the restricted list with this id.</summary>
        private ApiObjectIdentifier CreateIdentifier(int objectId) => CreateIdentifier(objectId, IdentifiableObjectType.RestrictedList);

        /// <summary>
        /// This converts a repository RestrictedList into the web model type that the interface
        /// exposes.
        /// </summary>
        private IWebRestrictedList ToModel(RestrictedList list) => Map<RestrictedList, Web.Api.Data.Models.RestrictedLists.RestrictedList>(list);

        /// <summary>
        /// The items are converted one by one, while the total count, page number and page size are
        /// copied unchanged. The page therefore still reports the total from before paging.
        /// </summary>
        private IPaginatedList<IWebRestrictedList> ToModel(PaginatedList<RestrictedList> page)
            => new Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.PaginatedList<IWebRestrictedList>(
                page.Items.Select(ToModel).ToList(), page.TotalCount, page.PageNumber, page.PageSize);

        /// <summary>
        /// The identifiers are converted with the shared mapping profile's ToIdentifier.
        /// </summary>
        private static List<IWebIdentifiable> ToModel(IEnumerable<IdentifiableObject> identifiers)
            => identifiers.Select(ModelMaps.ToIdentifier).ToList()!;

        /// <summary>
        /// Each interface read unpacks its request and calls the public method of the same purpose.
        /// The not-found errors from that method pass through unchanged.
        /// </summary>
        async Task<IWebRestrictedList> IRestrictedListDataService.GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(request.ObjectId, cancellationToken));

        async Task<IWebRestrictedList> IRestrictedListDataService.GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByCodeAsync(request.Code, cancellationToken));

        /// <summary>
        /// Paging and filtering values are passed straight through, so the zero-or-negative rule
        /// for unpaged results applies here as well.
        /// </summary>
        async Task<IPaginatedList<IWebRestrictedList>> IRestrictedListDataService.GetAllAsync(IGetAllRestrictedListRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetAllAsync(request.PageNumber, request.PageSize, request.FilterString, cancellationToken));

        async Task<IPaginatedList<IWebRestrictedList>> IRestrictedListDataService.GetByUserAsync(IGetByUserRestrictedListRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByUserAsync(request.PageNumber, request.PageSize, request.FilterString, cancellationToken));

        /// <summary>
        /// The role items, owners and statistics all arrive as identifier lists, which the static
        /// ToModel converts.
        /// </summary>
        async Task<List<IWebIdentifiable>> IRestrictedListDataService.GetRoleItemsAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetRoleItemsAsync(request.ObjectId, cancellationToken));

        /// <summary>
        /// The list id comes from request.List and the role id from request.RoleItem.
        /// UpdateRoleItemAsync, by contrast, takes the list id from request.ObjectId.
        /// </summary>
        async Task<IWebRestrictedListRole> IRestrictedListDataService.GetRoleItemAsync(IGetRoleItemRestrictedListRequest request,
            CancellationToken cancellationToken)
            => Map<RestrictedListRole, Web.Api.Data.Models.RestrictedLists.RestrictedListRole>(
                await GetRoleAsync(request.List.ObjectId, request.RoleItem.ObjectId, cancellationToken));

        async Task<List<IWebIdentifiable>> IRestrictedListDataService.GetOwnersAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetOwnersAsync(request.ObjectId, cancellationToken));

        async Task<List<IWebIdentifiable>> IRestrictedListDataService.GetStatisticsAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetStatisticsAsync(request.ObjectId, cancellationToken));

        /// <summary>
        /// The restricted list items of the group property owner, switched on or off.
        /// </summary>
        Task<List<IWebRestrictedListItem>> IRestrictedListDataService.GetByPropertyOwnerAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Run(() => (Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(request.ObjectId, (int)request.TypeId)) ??
                    throw DataNotFoundException.GroupPropertyOwner()).RestrictedListItems
                .Select(c => (IWebRestrictedListItem)Map<RestrictedListGroupPropertyOwnerItem, Web.Api.Data.Models.RestrictedLists.RestrictedListGroupPropertyOwnerItem>(
                    Mapper.Map<RestrictedListGroupPropertyOwnerItem>(c)))
                .ToList(), cancellationToken);

        /// <summary>
        /// The created list is mapped twice, first by CreateAsync and then by ToModel.
        /// </summary>
        async Task<IWebRestrictedList> IRestrictedListDataService.CreateAsync(CancellationToken cancellationToken)
            => ToModel(await CreateAsync(cancellationToken));

        /// <summary>
        /// An IsMandatory without a value is passed as null, so the flag stays unchanged. The
        /// string fields go through GetValueOrDefault before they reach UpdateAsync's null-or-empty
        /// checks.
        /// </summary>
        async Task<IWebRestrictedList> IRestrictedListDataService.UpdateAsync(IUpdateRestrictedListRequest request,
            CancellationToken cancellationToken)
            => ToModel(await UpdateAsync(request.ObjectId, request.Name.GetValueOrDefault(), request.Description.GetValueOrDefault(),
                request.Code.GetValueOrDefault(), request.IsMandatory.HasValue ? request.IsMandatory.Value : null, cancellationToken));

        /// <summary>
        /// The owner's TypeId is cast to IdentifiableObjectType, so it selects the kind of owner
        /// looked up. RemoveOwnerAsync below does the same.
        /// </summary>
        Task IRestrictedListDataService.AddOwnerAsync(IAddOwnerRestrictedListRequest request, CancellationToken cancellationToken)
            => AddOwnerAsync(request.ObjectId, request.Owner.ObjectId, (IdentifiableObjectType)request.Owner.TypeId, cancellationToken);

        Task IRestrictedListDataService.RemoveOwnerAsync(IRemoveOwnerRestrictedListRequest request, CancellationToken cancellationToken)
            => RemoveOwnerAsync(request.ObjectId, request.Owner.ObjectId, (IdentifiableObjectType)request.Owner.TypeId, cancellationToken);

        /// <summary>
        /// A request without a value passes null, and the role is then returned unchanged.
        /// </summary>
        async Task<IWebRestrictedListRole> IRestrictedListDataService.UpdateRoleItemAsync(IUpdateRoleRestrictedListRequest request,
            CancellationToken cancellationToken)
            => Map<RestrictedListRole, Web.Api.Data.Models.RestrictedLists.RestrictedListRole>(
                await UpdateRoleAsync(request.ObjectId, request.RoleItem.ObjectId,
                    request.Value.HasValue ? request.Value.Value : null, cancellationToken));

        /// <summary>
        /// Deletion is keyed only by request.ObjectId.
        /// </summary>
        Task IRestrictedListDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        /// <summary>
        /// request.ObjectId is the list id and request.Owner identifies the owner. That matches the
        /// order of SwitchItemAsync's parameters: owner id, owner type, then list id.
        /// </summary>
        async Task<IWebRestrictedListItem> IRestrictedListDataService.SetItemAsync(ISetItemRestrictedListRequest request,
            CancellationToken cancellationToken)
            => Map<RestrictedListGroupPropertyOwnerItem, Web.Api.Data.Models.RestrictedLists.RestrictedListGroupPropertyOwnerItem>(
                await SwitchItemAsync(request.Owner.ObjectId, (IdentifiableObjectType)request.Owner.TypeId, request.ObjectId,
                    request.Value.HasValue ? request.Value.Value : null, cancellationToken));

        #endregion
    }
}
