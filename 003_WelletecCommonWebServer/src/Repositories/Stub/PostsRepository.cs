/*
 * Answers every post query with a fixed empty result and keeps no state: each existence check
 * returns false, ReadAsync returns null, and each list method returns a new empty list, whatever
 * identifiers, names or search options are passed. Callers therefore see no posts at all and must
 * treat every post as absent.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория должностей профилей в учетной системе.
/// </summary>
internal partial class PostsRepository() : IPostsRepository
{
    /// <inheritdoc/>
    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<bool> ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<bool> ExistsByNameAndOrgUnitIdAsync(string name, Guid orgUnitId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<bool> ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<Post?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        // No post is ever found, so callers of ReadAsync must be ready for null for every id.
        return Task.FromResult<Post?>(null);
    }
    /// <inheritdoc/>
    public Task<List<Post>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }
    /// <inheritdoc/>
    public Task<List<Post>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }
}
