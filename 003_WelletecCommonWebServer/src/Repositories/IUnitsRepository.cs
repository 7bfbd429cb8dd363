/*
 * Declares asynchronous storage for Unit records that form a hierarchy through parent ids. A unit
 * is read by its id, along with its children, its parent, its parents, or its full path. Existence
 * is checked by name within a given parent id, and search goes through SearchOptions.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface IUnitsRepository
{
	Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
	Task<bool> ExistsByNameAndParentIdAsync(string name, Guid parentId, CancellationToken cancellationToken);
	Task CreateAsync(Unit unit, CancellationToken cancellationToken);
	Task<Unit> ReadAsync(Guid id, CancellationToken cancellationToken);
	Task<List<Unit>> ReadAllAsync(CancellationToken cancellationToken);
	Task<List<Unit>> ReadPathAsync(Guid id, CancellationToken cancellationToken);
	Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId, CancellationToken cancellationToken);
	Task<Unit> ReadParentUnitAsync(Guid id, CancellationToken cancellationToken);
	/// <summary>
	/// The parameter here is named parentId, while ReadParentUnitAsync takes the unit's own id.
	/// </summary>
	Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId, CancellationToken cancellationToken);
	Task<List<Unit>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);	
	Task UpdateAsync(Unit unit, CancellationToken cancellationToken);
	Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
