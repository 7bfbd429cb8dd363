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

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Repository for restricted lists. Writes run inside Transaction on the shared Session, and
    /// reads map session objects to API models with Mapper.
    /// </summary>
    public class RestrictedListRepository : Repository<RestrictedList>, IRestrictedListRepository
    {
        public RestrictedListRepository(IPolynomApiMapper mapper, ISession session) 
            : base(mapper, session)
        {
        }

        public async Task AddOwnerAsync(int objectId, int ownerId, IdentifiableObjectType ownerType, CancellationToken cancellationToken = default)
        {
            await Run(
                () =>
                {
                    Transaction(Session, () =>
                    {
                        // The list is looked up before the owner, so when both are missing the
                        // list error is reported.
                        var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                        var owner = Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? throw DataNotFoundException.GroupPropertyOwner();
                        restrictedList.AddOwner(owner);
                    });
                },
                cancellationToken);
        }

        public async Task<RestrictedList> CreateAsync(CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    // The list is created with an empty name. Its fields are set afterwards
                    // through UpdateAsync, which ignores empty strings.
                    var restrictedList = Session.Objects.CreateRestrictedList("");
                    return Mapper.Map<RestrictedList>(restrictedList);
                });
            },
            cancellationToken);
        }

        public async Task DeleteAsync(int objectId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                Transaction(Session, () =>
                {
                    // The cast throws InvalidCastException if the object does not implement
                    // IDeleteableApiObject; the delete then happens inside the transaction.
                    var obj = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                    ((IDeleteableApiObject)obj).Delete();
                });
            },
            cancellationToken);
        }

        public async Task<PaginatedList<RestrictedList>> GetAllAsync(int pageNumber, int pageSize, string filterString, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var allLists = Session.Objects.AllRestrictedLists.AsEnumerable();
                // The total counts every list before the name filter. With a filter it can exceed
                // the number of matching lists.
                var totalCount = Session.Objects.AllRestrictedLists.Count();
                if (!string.IsNullOrEmpty(filterString))
                {
                    allLists = allLists.Where(x => x.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)).AsEnumerable();
                }

                // Paging applies only when both values are positive; otherwise all matching lists
                // come back. Pages start at 1: page 3 with size 20 skips 40 lists and takes the
                // next 20.
                if (pageNumber > 0 && pageSize > 0)
                {
                    allLists = allLists.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }

                return new PaginatedList<RestrictedList>(
                    allLists.Select(Mapper.Map<RestrictedList>).ToList(),
                    totalCount,
                    pageNumber,
                    pageSize);
            },
            cancellationToken);
        }

        public async Task<RestrictedList> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var list = Session.Objects.GetByCode<IRestrictedList>(code) ?? throw DataNotFoundException.RestrictedList();
                return Mapper.Map<IRestrictedList, RestrictedList>(list);
            },
            cancellationToken);
        }

        public async Task<RestrictedList> GetByIdAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                return Mapper.Map<IRestrictedList, RestrictedList>(restrictedList);
            },
            cancellationToken);
        }

        public async Task<IEnumerable<IdentifiableObject>> GetByPropertyOwnerAsync(int objectId, IdentifiableObjectType objectType, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Only items whose Value is true count, so lists switched off for this owner are
                // left out. The Select is deferred and maps when the caller enumerates it.
                return (Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(objectId, objectType)) ??
                    throw DataNotFoundException.GroupPropertyOwner()).RestrictedListItems
                        .Where(c => c.Value)
                        .Select(c => Mapper.Map<IdentifiableObject>(c.RestrictedList));
            },
            cancellationToken);
        }

        public async Task<PaginatedList<RestrictedList>> GetByUserAsync(int pageNumber, int pageSize, string filterString, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var allLists = Session.Objects.AllRestrictedLists.AsEnumerable();
                var optionsLists = Session.SecurityManager.CurrentUser.Options.AdditionalUserOptions.UserOptionsForRestrictedLists.AsEnumerable();

                if (!string.IsNullOrEmpty(filterString))
                {
                    allLists = allLists.Where(x => x.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)).AsEnumerable();
                }

                if (pageNumber > 0 && pageSize > 0)
                {
                    allLists = allLists.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }

                // The user filter runs after paging, so a page can hold fewer than pageSize lists,
                // or none, even when later pages hold matches. The total is the count of this page
                // only, not of all the user's lists.
                var list = allLists.Where(c => optionsLists.Any(x => x.RestrictedList.ObjectId == c.ObjectId)).Select(Mapper.Map<RestrictedList>).ToList();
                var totalCount = list.Count;
                return new PaginatedList<RestrictedList>(
                    list,
                    totalCount,
                    pageNumber,
                    pageSize);
            },
            cancellationToken);
        }

        public async Task<IEnumerable<IdentifiableObject>> GetOwnersAsync(int objectId, CancellationToken cancellationToken = default)
        {
            // These reads use Task.Run directly rather than Run. The returned sequence is a
            // deferred Select, so mapping happens when the caller enumerates it, not inside the
            // task.
            return await Task.Run(() =>
            {
                 return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).Owners.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        public async Task<RestrictedListRole> GetRoleAsync(int listId, int roleId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The role must belong to this list; a role id from another list gives the role
                // not-found error.
                var role = (Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ??
                    throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.FirstOrDefault(c => c.ObjectId == roleId)
                    ?? throw DataNotFoundException.RestrictedListRole();
                return Mapper.Map<RestrictedListRole>(role);
            },
            cancellationToken);
        }

        public async Task<IEnumerable<IdentifiableObject>> GetRoleItemsAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        public async Task<IEnumerable<IdentifiableObject>> GetStatisticsAsync(int objectId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                return (Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? 
                    throw DataNotFoundException.RestrictedList()).Statistic.Select(Mapper.Map<IdentifiableObject>);
            },
            cancellationToken);
        }

        public async Task RemoveOwnerAsync(int objectId, int ownerId, IdentifiableObjectType ownerType, CancellationToken cancellationToken = default)
        {
            await Run(
                () =>
                {
                    Transaction(Session, () =>
                    {
                        // The list is looked up before the owner, so when both are missing the
                        // list error is reported.
                        var restrictedList = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                        var owner = Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? throw DataNotFoundException.GroupPropertyOwner();
                        restrictedList.RemoveOwner(owner);
                    });
                },
                cancellationToken);
        }

        /// <summary>
        /// With a null value the item is left as it is and its current state is returned, so this
        /// also serves as a read. Only an item already on the owner's RestrictedListItems can be
        /// switched, matched to the list with ==. If the owner has no such item, the error is the
        /// restricted-list not-found one, not a separate item error.
        /// </summary>
        public async Task<RestrictedListGroupPropertyOwnerItem> SwitchItemAsync(int ownerId, IdentifiableObjectType ownerType, int listId, bool? value, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    var list = Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ?? throw DataNotFoundException.RestrictedList();
                    var item = (Session.Objects.Get<IGroupPropertyOwner>(CreateIdentifier(ownerId, ownerType)) ?? 
                        throw DataNotFoundException.GroupPropertyOwner()).RestrictedListItems.FirstOrDefault(c => c.RestrictedList == list)
                        ?? throw DataNotFoundException.RestrictedList();

                    if (value is not null)
                    {
                        item.Value = value.Value;
                    }

                    return Mapper.Map<RestrictedListGroupPropertyOwnerItem>(item);
                });
            },
            cancellationToken);
        }

        public async Task<RestrictedList> UpdateAsync(int objectId, string name, string description, string code, bool? isMandatory, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    var list = Session.Objects.Get<IRestrictedList>(CreateIdentifier(objectId)) ?? throw DataNotFoundException.RestrictedList();
                    // Null or empty strings mean "leave unchanged", so this method cannot set
                    // name, description or code to an empty value.
                    if (!string.IsNullOrEmpty(name))
                    {
                        list.Name = name;
                    }

                    if (!string.IsNullOrEmpty(description))
                    {
                        list.Description.Value = description;
                    }

                    if (!string.IsNullOrEmpty(code))
                    {
                        list.Code = code;
                    }

                    // A null flag leaves IsMandatory untouched.
                    if (isMandatory is not null)
                    {
                        list.IsMandatory = isMandatory.Value;
                    }

                    return Mapper.Map<RestrictedList>(list);
                });
            },
            cancellationToken);
        }

        public async Task<RestrictedListRole> UpdateRoleAsync(int listId, int roleId, bool? value, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                return Transaction(Session, () =>
                {
                    var role = (Session.Objects.Get<IRestrictedList>(CreateIdentifier(listId)) ?? 
                        throw DataNotFoundException.RestrictedList()).RestrictedListRoleItems.FirstOrDefault(c => c.ObjectId == roleId)
                        ?? throw DataNotFoundException.RestrictedListRole();
                    // A null value leaves the role unchanged and returns its current state.
                    if (value is not null)
                    {
                        role.Value = value.Value;
                    }

                    return Mapper.Map<RestrictedListRole>(role);
                });
            },
            cancellationToken);
        }
    }
}
