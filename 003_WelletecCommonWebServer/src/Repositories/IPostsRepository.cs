/*
 * Declares asynchronous storage for posts keyed by Guid. Besides create, read, list, search,
 * update and delete, it offers existence checks scoped to an org unit: by post id, by name, or for
 * a managerial post. Every member takes a CancellationToken.
 */
using DataModels = Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories
{
    public interface IPostsRepository
    {
        Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
        /// <summary>
        /// Takes both the post id and an org unit id, unlike ExistsAsync, which takes the post id
        /// alone.
        /// </summary>
        Task<bool> ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId, CancellationToken cancellationToken);
        Task<bool> ExistsByNameAndOrgUnitIdAsync(string name, Guid orgUnitId, CancellationToken cancellationToken);
        Task<bool> ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId, CancellationToken cancellationToken);
        Task CreateAsync(DataModels.Post post, CancellationToken cancellationToken);
        Task<DataModels.Post> ReadAsync(Guid id, CancellationToken cancellationToken);
        Task<List<DataModels.Post>> ReadAllAsync(CancellationToken cancellationToken);
        /// <summary>
        /// SearchOptions narrows the result, whereas ReadAllAsync takes no criteria.
        /// </summary>
        Task<List<DataModels.Post>> SearchAllAsync(DataModels.SearchOptions options, CancellationToken cancellationToken);
        Task UpdateAsync(DataModels.Post post, CancellationToken cancellationToken);
        Task DeleteAsync(Guid id, CancellationToken cancellationToken);
    }
}
