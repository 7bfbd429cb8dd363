/*
 * Declares storage operations for posts: existence checks, create, read, search with
 * SearchOptions, update and delete, all asynchronous and cancellable.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IPostsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// These checks are scoped to one organisational unit, so a caller can test an id, a name or
    /// the existence of a managerial post within that unit before creating or changing a post.
    /// </summary>
    Task<bool> ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAndOrgUnitIdAsync(string name, Guid orgUnitId, CancellationToken cancellationToken);
    Task<bool> ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId, CancellationToken cancellationToken);

    Task CreateAsync(Post post, CancellationToken cancellationToken);
    Task<Post?> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Post>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<Post>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);
    Task UpdateAsync(Post post, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
