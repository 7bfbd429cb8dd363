/*
 * Declares role storage: existence by id or name, create, read one or all, search with
 * SearchOptions, update and delete, all asynchronous.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IRolesRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);

    Task CreateAsync(Role role, CancellationToken cancellationToken);
    /// <summary>
    /// Role? lets ReadAsync report an unknown id as null; ExistsByNameAsync lets a caller check a
    /// name before CreateAsync.
    /// </summary>
    Task<Role?> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);
    Task UpdateAsync(Role role, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
