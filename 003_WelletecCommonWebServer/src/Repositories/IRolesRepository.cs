/*
 * Declares asynchronous storage for Role records keyed by Guid: existence checks by id or by name,
 * create, read one, read all, search filtered through SearchOptions, update and delete. Both read
 * all and search return a List rather than a page or a stream.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface IRolesRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);
    Task CreateAsync(Role role, CancellationToken cancellationToken);
    Task<Role> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);
    Task UpdateAsync(Role role, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
