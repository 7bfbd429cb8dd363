using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Interface of the AccessTokens repository
/// </summary>
public interface IAccessTokensRepository
{
    /// <summary>
    /// Invokes token exists action.
    /// </summary>
    /// <param name="id">Token identifier</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the token exists flag</returns>
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes token create action.
    /// </summary>
    /// <param name="token">Token</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task CreateAsync(AccessToken token, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes token read action.
    /// </summary>
    /// <param name="id">Token identifier</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the token</returns>
    Task<AccessToken?> ReadAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes token read by refresh token action.
    /// </summary>
    /// <param name="token">Refresh token</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the access token</returns>
    Task<AccessToken?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes token delete all expired action.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task DeleteAllExpiredAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Invokes token delete action.
    /// </summary>
    /// <param name="id">Token identifier</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
