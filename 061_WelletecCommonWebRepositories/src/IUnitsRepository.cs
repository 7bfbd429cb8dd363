/*
 * Declares storage for organisational units arranged as a tree through parent ids. Besides create,
 * read, search, update and delete, it offers navigation: the direct children of a parent, the
 * parent of a unit, the units above it, and a path list.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IUnitsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// Checks a name within one parent id, so the same name under different parents is a separate
    /// check.
    /// </summary>
    Task<bool> ExistsByNameAndParentIdAsync(string name, Guid parentId, CancellationToken cancellationToken);

    Task CreateAsync(Unit unit, CancellationToken cancellationToken);
    Task<Unit?> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Unit>> ReadAllAsync(CancellationToken cancellationToken);
    /// <summary>
    /// ReadPathAsync and ReadAllParentUnitsAsync both return lists of units; the signatures don't
    /// fix their order, so check an implementation before indexing into them.
    /// </summary>
    Task<List<Unit>> ReadPathAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId, CancellationToken cancellationToken);
    Task<Unit?> ReadParentUnitAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId, CancellationToken cancellationToken);
    Task<List<Unit>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);
    Task UpdateAsync(Unit unit, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
