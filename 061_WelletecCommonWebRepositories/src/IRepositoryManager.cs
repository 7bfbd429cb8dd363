/*
 * Manages the repository as a whole rather than its records: it reads the version, creates,
 * updates, and imports from or exports to a RepositoryLocation. Each operation comes as a blocking
 * call and as a Task variant whose CancellationToken defaults to none.
 */
using Welletec.Data;

namespace Welletec.Common.Web.Repositories;

public interface IRepositoryManager
{
    VersionInfo GetVersion();
    Task<VersionInfo> GetVersionAsync(CancellationToken cancellationToken = default);

    void Create();
    Task CreateAsync(CancellationToken cancellationToken = default);

    void Update();
    Task UpdateAsync(CancellationToken cancellationToken = default);

    void Import(RepositoryLocation location);
    Task ImportAsync(RepositoryLocation location, CancellationToken cancellationToken = default);

    void Export(RepositoryLocation location);
    Task ExportAsync(RepositoryLocation location, CancellationToken cancellationToken = default);
}
