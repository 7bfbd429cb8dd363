/*
 * Serves permissions from a Polynom API session in two layers: async methods that pass their
 * session work, with the cancellation token, to the base class's Run helper and return mapped
 * PPermission and PPermissionItem objects, and IPermissionDataService members that call those
 * methods and convert the results to web models through PropertyModels. Creation, deletion and
 * updates wrap their session changes in Transaction; the reads do not. A single permission is
 * found by an identifier built from its integer id and IdentifiableObjectType.Permission, and a
 * miss throws DataNotFoundException.Permission(). GetAllAsync and GetByLoginAsync put names
 * without Cyrillic letters before names with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Microsoft.Extensions.Logging;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;

using PPermission = Welletec.Polynom.Web.Api.Data.Security.Permission;
using PPermissionItem = Welletec.Polynom.Web.Api.Data.Security.PermissionItem;

using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebPermission = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IPermission;
using IWebPermissionItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IPermissionItem;
using WebIdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{

    /// <summary>
    /// Репозиторий Polynom API для разрешений.
    /// </summary>
    public class PermissionRepository : Repository<PPermission>, IPermissionDataService
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="PermissionRepository"/>
        /// </summary>
        /// <param name="mapper"> Маппер данных Polynom API </param>
        /// <param name="session"> Сессия Polynom API. </param>
        public PermissionRepository(ILogger<PermissionRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            // Kept in the private logger field declared further down.
            this.logger = logger;
        }

        //
        // IPermissionRepository Members
        //

        /// <inheritdoc cref="IPermissionRepository.CreateAsync"/>
        public async Task<PPermission> CreateAsync(CancellationToken cancellationToken = default)
        {
            PPermission result = null;
            result = await Run(() =>
            {
                // Transaction is used here in its action form, so the mapped permission leaves the
                // lambda through this captured local and is then returned from Run.
                PPermission permission = null;
                Transaction(Session, () =>
                {
                    // The new permission starts with an empty name; UpdateAsync can set one later,
                    // because it assigns any name that is not null or empty.
                    IPermission pm = Session.SecurityManager.CreatePermission("");
                    // Mapping happens inside the transaction, so the returned copy is taken from
                    // the object just created in the same unit of work.
                    permission = Mapper.Map<IPermission, PPermission>(pm);

                });
                return permission;
            }, cancellationToken);

            return result;
        }

        /// <inheritdoc cref="IPermissionRepository.DeleteAsync"/>
        public async Task DeleteAsync(int permissionId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // The lookup runs before any transaction starts, so an unknown id throws
                // DataNotFoundException.Permission() without opening one.
                IPermission permission = Session.Objects.Get<IPermission>(CreateIdentifier(permissionId, IdentifiableObjectType.Permission)) ?? throw DataNotFoundException.Permission();
                // Only the Delete call is wrapped in the transaction; it is passed as a method
                // group.
                Transaction(Session, permission.Delete);
            }, cancellationToken);
        }

        /// <inheritdoc cref="IPermissionRepository.GetAllAsync"/>
        public async Task<IEnumerable<PPermission>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            IEnumerable<PPermission> result = null;
            result = await Run(() =>
            {
                // Select is deferred: each permission is mapped only when the sequence is
                // enumerated, and each enumeration maps again.
                var query = Session.SecurityManager.AllPermissions
                    .Select(c => Mapper.Map<IPermission, PPermission>(c));
                string.Join(" | ", query.Select(c => c.Name));
                string.Join(" | ", query.Select(c => c.Name));
                // The sorted result is lazy too, so reading, mapping and sorting happen when a
                // caller enumerates it, for example the ToList in ToModels after Run has already
                // returned.
                return SortPermissionsByName(query);
            }, cancellationToken);

            return result;
        }

        /// <inheritdoc cref="IPermissionRepository.GetByIdAsync"/>
        public async Task<PPermission> GetByIdAsync(int permissionId, CancellationToken cancellationToken = default)
        {
            PPermission result = null;
            result = await Run(() =>
            {
                IPermission permission = Session.Objects.Get<IPermission>(CreateIdentifier(permissionId, IdentifiableObjectType.Permission)) ?? throw DataNotFoundException.Permission();
                return Mapper.Map<IPermission, PPermission>(permission);

            }, cancellationToken);
            return result;
        }

        /// <inheritdoc cref="IPermissionRepository.GetByLoginAsync"/>
        public async Task<IEnumerable<PPermission>> GetByLoginAsync(CancellationToken cancellationToken = default)
        {
            IEnumerable<PPermission> result = null;
            result = await Run(() =>
            {

                // The current user is captured by the query below, and that user's Roles are
                // checked against every permission item.
                IUser user = Session.SecurityManager.CurrentUser;
                //сначала берется вся коллекция полномочий, для каждого из них проверяются права для ролей
                //далее в ней остаются только те полномочия, у которых одна из ролей находится в коллекции ролей пользователя
                //итоговая коллекция маппится на коллекцию для Rest
                IEnumerable<PPermission> query = Session.SecurityManager.AllPermissions.AsEnumerable()
                                                        .SelectMany(c => c.PermissionItems)
                                                        .Where(c => user.Roles.Contains(c.Role) && c.Value)
                                                        .Select(c => c.Permission).Distinct()
                                                        .Select(c => Mapper.Map<IPermission, PPermission>(c));
                // Like GetAllAsync, this returns a lazy sorted sequence that is evaluated when
                // enumerated.
                return SortPermissionsByName(query);

            }, cancellationToken);

            return result;
        }

        /// <summary>
        /// Returns the items of one permission, mapped to PPermissionItem and ordered by ObjectId.
        /// An unknown id throws DataNotFoundException.Permission(), and the ordering is deferred
        /// until the caller enumerates the result.
        /// </summary>
        public async Task<IEnumerable<PPermissionItem>> GetItemsById(int permissionId, CancellationToken cancellationToken = default)
        {
            IEnumerable<PPermissionItem> result = null;
            result = await Run(() =>
            {
                var perm = Session.Objects.Get<IPermission>(CreateIdentifier(permissionId, IdentifiableObjectType.Permission)) ?? throw DataNotFoundException.Permission();
                return (perm.PermissionItems).Select(c => Mapper.Map<IPermissionItem, PPermissionItem>(c))
                .OrderBy(c => c.ObjectId);
            }, cancellationToken);
            return result;
        }

        /// <inheritdoc cref="IPermissionRepository.UpdateAsync"/>
        public async Task<PPermission> UpdateAsync(int permissionId, string name, string description, string code, IEnumerable<PPermissionItem> permissionItems, CancellationToken cancellationToken = default)
        {
            PPermission result = null;
            result = await Run(() =>
            {
                // The lookup, the edits and the mapping all run in one Transaction call, and its
                // returned value becomes the result of Run.
                return Transaction(Session, () =>
                {
                    IPermission permission = Session.Objects.Get<IPermission>(CreateIdentifier(permissionId, IdentifiableObjectType.Permission)) ?? throw DataNotFoundException.Permission();
                    // A null or empty name means no change, so this method can never clear a name;
                    // description and code follow the same rule.
                    if (!string.IsNullOrEmpty(name))
                    {
                        permission.Name = name;
                    }
                    var changedName = permission.Name;
                    // The description is written through the IAbleToHaveRtfDescription view of the
                    // permission, into its Description value.
                    if (!string.IsNullOrEmpty(description))
                    {
                        ((IAbleToHaveRtfDescription)permission).Description.Value = description;
                    }

                    if (!string.IsNullOrEmpty(code))
                    {
                        permission.Code = code;
                    }
                    // A null item list leaves every stored item untouched.
                    if (permissionItems != null)
                    {
                        // The loop walks the stored items, not the request. A requested ObjectId
                        // with no stored item is ignored, and a stored item with no request entry
                        // keeps its value. If the request repeats an ObjectId, FirstOrDefault uses
                        // the first entry.
                        foreach (var item in permission.PermissionItems)
                        {
                            var permissionItem = permissionItems.FirstOrDefault(c => c.ObjectId == item.ObjectId);
                            if (permissionItem != null)
                            {
                                // A request entry with a null Value leaves the stored flag as it
                                // is. For example, stored items 3=true and 7=false, updated with
                                // 3=null and 7=true, end as 3=true and 7=true.
                                if (permissionItem.Value != null)
                                {
                                    item.Value = permissionItem.Value.Value;
                                }
                            }
                        }
                    }
                    // Mapping inside the transaction returns the permission as edited.
                    return Mapper.Map<IPermission, PPermission>(permission);
                });

            }, cancellationToken);
            return result;
        }

        //
        // Private Members
        //

        /// <summary>
        /// Сортировка коллекции разрешений по наименованию. 
        /// </summary>
        /// <param name="permissions"> Коллекция агрегатов разрешений. </param>
        /// <returns> Коллекцию агрегатов в отсортированном виде. </returns>
        private IEnumerable<PPermission> SortPermissionsByName(IEnumerable<PPermission> permissions)
        {
            // OrderBy sorts by name first. The later OrderByDescending on !isCyrillic is a stable
            // sort, so names with no Cyrillic letter come first and each group keeps its name
            // order: Запись, Admin, Чтение becomes Admin, Запись, Чтение. One Cyrillic letter
            // anywhere marks a name as Cyrillic, and a null Name makes Regex.IsMatch throw.
            var sortedPermissions = permissions.OrderBy(x => x.Name)
                            .Select(x => new { x, isCyrillic = Regex.IsMatch(x.Name, @"\p{IsCyrillic}") })
                            .OrderByDescending(x => !x.isCyrillic)
                            .Select(x => x.x);
            return sortedPermissions;
        }

        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILogger<PermissionRepository> logger;

        #region IPermissionDataService

        /// <summary>
        /// Materialises the sequence with ToList, converting each permission with
        /// PropertyModels.ToPermission; this is where the lazy results of the list methods are
        /// finally evaluated.
        /// </summary>
        private static List<IWebPermission> ToModels(IEnumerable<PPermission> permissions)
            => permissions.Select(PropertyModels.ToPermission).ToList();

        /// <inheritdoc />
        public async Task<IWebPermission> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
            => PropertyModels.ToPermission(await GetByIdAsync(request.ObjectId, cancellationToken));

        /// <summary>
        /// This is an explicit implementation, so the public GetAllAsync keeps its
        /// IEnumerable&lt;PPermission&gt; signature while the service version returns a list of web
        /// models.
        /// </summary>
        async Task<List<IWebPermission>> IPermissionDataService.GetAllAsync(CancellationToken cancellationToken)
            => ToModels(await GetAllAsync(cancellationToken));

        /// <summary>
        /// Same conversion, applied to the current user's permissions.
        /// </summary>
        async Task<List<IWebPermission>> IPermissionDataService.GetByLoginAsync(CancellationToken cancellationToken)
            => ToModels(await GetByLoginAsync(cancellationToken));

        /// <inheritdoc />
        public async Task<List<IWebPermissionItem>> GetItemsById(int permissionId, WebIdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            // The owner reference handed to each item's conversion is built from the caller's
            // permissionId and typeId.
            var permission = new Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject { ObjectId = permissionId, TypeId = typeId };
            // Calls the int overload, so items stay ordered by ObjectId and an unknown id still
            // throws.
            return (await GetItemsById(permissionId, cancellationToken)).Select(i => PropertyModels.ToPermissionItem(i, permission)).ToList();
        }

        /// <summary>
        /// Creates an unnamed permission and converts it with PropertyModels.ToPermission.
        /// </summary>
        async Task<IWebPermission?> IPermissionDataService.CreateAsync(CancellationToken cancellationToken)
            => PropertyModels.ToPermission(await CreateAsync(cancellationToken));

        /// <inheritdoc />
        public async Task<IWebPermission> UpdateAsync(IUpdatePermissionRequest request, CancellationToken cancellationToken = default)
        {
            // Items carry only their id and value; a field left out of the request keeps its stored value.
            var items = request.PermissionItems.HasValue
                ? request.PermissionItems.Value?.Select(i => new PPermissionItem { ObjectId = i.ObjectId, TypeId = (IdentifiableObjectType)i.TypeId, Value = i.Value }).ToList()
                : null;
            // GetValueOrDefault(null!) turns an absent Name, Description or Code into null, which
            // UpdateAsync treats as no change; UpdateAsync also ignores a present empty string. An
            // absent item list and an explicit null list both arrive as null, and only each item's
            // ObjectId and Value are used for matching and writing.
            return PropertyModels.ToPermission(await UpdateAsync(request.ObjectId,
                request.Name.GetValueOrDefault(null!), request.Description.GetValueOrDefault(null!), request.Code.GetValueOrDefault(null!),
                items!, cancellationToken));
        }

        #endregion
    }
}
