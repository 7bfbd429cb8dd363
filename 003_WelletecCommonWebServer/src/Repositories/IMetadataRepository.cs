/*
 * Declares an asynchronous store of string values keyed by name, with existence check, create,
 * read, update, delete and a combined create-or-update. Every member takes a CancellationToken.
 */
namespace Welletec.Common.Web.Server.Repositories
{
    public interface IMetadataRepository
    {
        Task<bool> ExistsAsync(string name, CancellationToken cancellationToken);
        Task CreateAsync(string name, string value, CancellationToken cancellationToken);
        Task<string> ReadAsync(string name, CancellationToken cancellationToken);
        Task UpdateAsync(string name, string value, CancellationToken cancellationToken);
        Task DeleteAsync(string name, CancellationToken cancellationToken);
        /// <summary>
        /// Combines the create and update paths in one call for the same name.
        /// </summary>
        Task CreateOrUpdateAsync(string name, string value, CancellationToken cancellationToken);
    }
}
