using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Interface of the Metadata repository
/// </summary>
public interface IMetadataRepository
{
    /// <summary>
    /// Invokes metadata exists action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the metadata exists flag</returns>
    Task<bool> ExistsAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes metadata create action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="value">Metadata value</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task CreateAsync(string name, string value, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes metadata read action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the metadata value</returns>
    Task<string?> ReadAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes metadata update action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="value">Metadata value</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task UpdateAsync(string name, string value, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes metadata delete action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task DeleteAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes metadata create or update action.
    /// </summary>
    /// <param name="name">Metadata name</param>
    /// <param name="value">Metadata value</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task CreateOrUpdateAsync(string name, string value, CancellationToken cancellationToken);
}
