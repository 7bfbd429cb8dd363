/*
 * Declares asynchronous storage for Session records keyed by Guid. A session is looked up by its
 * id or by a refresh token that is itself a Guid. Deletion works on one session, on all sessions
 * of a user, or on all expired sessions.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface ISessionsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByUserIdAsync(Guid userId, CancellationToken cancellationToken);
    Task CreateAsync(Session session, CancellationToken cancellationToken);
    Task<Session> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<Session> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken);
    /// <summary>
    /// These two reads return lists of Guids rather than sessions: user ids and products kit ids
    /// respectively.
    /// </summary>
    Task<List<Guid>> ReadAllUsersIdsAsync(CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllProductsKitsIdsAsync(CancellationToken cancellationToken);
    Task DeleteAllExpiredAsync(CancellationToken cancellationToken);
    Task DeleteAllByUserIdAsync(Guid userId, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
