/*
 * Declares asynchronous storage for access tokens keyed by Guid. Tokens can also be looked up by a
 * Guid refresh token, and expired entries can be removed in bulk. Every member takes a
 * CancellationToken.
 */
using DataModels = Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories
{
    public interface IAccessTokensRepository
    {
        Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
        Task CreateAsync(DataModels.AccessToken token, CancellationToken cancellationToken);
        Task<DataModels.AccessToken> ReadAsync(Guid id, CancellationToken cancellationToken);
        Task<DataModels.AccessToken> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken);
        /// <summary>
        /// No cutoff time is passed in, so the implementation decides what counts as expired.
        /// </summary>
        Task DeleteAllExpiredAsync(CancellationToken cancellationToken);
        Task DeleteAsync(Guid id, CancellationToken cancellationToken);
    }
}
