/*
 * Declares role lookups over IRole: a single role by its string uid, or the full unpaged list of
 * roles.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IRoleRepository : IRepository<IRole>
{
    Task<IRole> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    Task<List<IRole>> GetAllAsync(CancellationToken cancellationToken = default);
}
