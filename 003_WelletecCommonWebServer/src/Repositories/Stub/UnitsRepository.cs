/*
 * Reports an empty unit hierarchy: existence checks return false, single-unit reads return null,
 * and every list read, including the path, child, parent and search queries, returns a new empty
 * list. Arguments are ignored and no state is kept, so callers walking the hierarchy stop at their
 * first call.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория подразделений учетной системы.
/// </summary>
internal partial class UnitsRepository() : IUnitsRepository
{
    /// <inheritdoc/>
    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<bool> ExistsByNameAndParentIdAsync(string name, Guid parentId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }
    /// <inheritdoc/>
    public Task<Unit?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult<Unit?>(null);
    }
    /// <inheritdoc/>
    public Task<List<Unit>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Unit>());
    }
    /// <inheritdoc/>
    public Task<List<Unit>> ReadPathAsync(Guid id, CancellationToken cancellationToken)
    {
        // With no units, the path for any id comes back empty rather than holding even the unit
        // itself.
        return Task.FromResult(new List<Unit>());
    }
    /// <inheritdoc/>
    public Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Unit>());
    }
    /// <inheritdoc/>
    public Task<Unit?> ReadParentUnitAsync(Guid id, CancellationToken cancellationToken)
    {
        // Null here means no parent was found, which a caller cannot tell apart from a root unit
        // or an unknown id.
        return Task.FromResult<Unit?>(null);
    }
    /// <inheritdoc/>
    public Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Unit>());
    }
    /// <inheritdoc/>
    public Task<List<Unit>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Unit>());
    }
}
