/*
 * Declares setup operations for the store: reading its VersionInfo, creating it, updating it, and
 * importing from or exporting to a RepositoryLocation. Each has a blocking and an asynchronous
 * form, and the asynchronous forms default their token. Having no access modifier, the interface
 * is internal to its assembly.
 */
using Welletec.Data;

namespace Welletec.Common.Web.Server.Repositories;

interface IRepositoryManager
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
