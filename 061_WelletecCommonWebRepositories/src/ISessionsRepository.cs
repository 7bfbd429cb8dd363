/*
 * Declares storage for sessions: existence checks, create, lookup by id or by refresh token, id
 * listings, and deletion of expired sessions, of a user's sessions, or of one session.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface ISessionsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByUserIdAsync(Guid userId, CancellationToken cancellationToken);

    Task CreateAsync(Session session, CancellationToken cancellationToken);
    Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// Finds a session by its refresh token, a Guid separate from the session id; the nullable
    /// result allows for no match.
    /// </summary>
    Task<Session?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllUsersIdsAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Returns only Guids, not full records, so callers can collect which users and kits have
    /// sessions without loading sessions.
    /// </summary>
    Task<List<Guid>> ReadAllProductsKitsIdsAsync(CancellationToken cancellationToken);

    Task DeleteAllExpiredAsync(CancellationToken cancellationToken);
    Task DeleteAllByUserIdAsync(Guid userId, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
