/*
 * Declares permission storage on IBaseRepository rather than IRepository: listing, reading
 * permission items, and create, update and delete.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IPermissionRepository : IBaseRepository<IPermission>
{
    Task<List<IPermission>> GetAllAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes no login argument, unlike GetItemsById, which needs both a permission id and an
    /// IdentifiableObjectType.
    /// </summary>
    Task<List<IPermission>> GetByLoginAsync(CancellationToken cancellationToken = default);
    Task<List<IPermissionItem>> GetItemsById(int permissionId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);
    Task<IPermission> CreateAsync(CancellationToken cancellationToken = default);
    Task<IPermission> UpdateAsync(IUpdatePermissionRequest request, CancellationToken cancellationToken = default);
    Task DeleteAsync(int permissionId, CancellationToken cancellationToken = default);
}
