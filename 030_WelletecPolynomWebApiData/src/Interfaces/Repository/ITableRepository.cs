/*
 * Declares table data access. It covers reading a paged, filtered and sorted table for a group,
 * together with its unique cell values and contracts. It also covers editing column choice, order
 * and measure units, either for the current user or in the hierarchical table settings of a
 * structure item. Every method is asynchronous and takes an optional cancellation token.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ITableRepository : IRepository<Table>
{
    Task<Table> GetAsync(IdentifiableObject group, List<ColumnFilterData> filters, List<ColumnSortData> sorts, int pageNumber, int pageSize, CancellationToken cancellationToken = default);

    Task<AblePropertyValues> GetUniqueCellValuesAsync(IdentifiableObject propertyQualifierId, CancellationToken cancellationToken = default);

    Task<List<TableContract>> GetContractsAsync(IdentifiableObject group, CancellationToken cancellationToken = default);

    /// <summary>
    /// User-level column edits take column objects, whereas the structure-level edits below take
    /// integer column definition ids.
    /// </summary>
    Task EditColumnsForCurrentUserAsync(IdentifiableObject group, List<IdentifiableObject> columns, CancellationToken cancellationToken = default);

    Task EditColumnsPositionsForCurrentUserAsync(IdentifiableObject group, List<IdentifiableObject> columns, CancellationToken cancellationToken = default);

    Task ResetUserSettingsAsync(IdentifiableObject group, CancellationToken cancellationToken = default);

    Task<HierarchicalTableSettings> GetSettingsAsync(IdentifiableObject structureItemIdentifier, CancellationToken cancellationToken = default);

    Task<HierarchicalTableSettings> CreateTableColumnDefinitionAsync(IdentifiableObject structureItemIdentifier, IdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default);

    Task DeleteTableColumnDefinitionAsync(IdentifiableObject structureItemIdentifier, int tableColumnDefinitionId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the updated settings, as the create call does, while the delete and inheritance
    /// calls return nothing.
    /// </summary>
    Task<HierarchicalTableSettings> SetTableSettingsOverrideAsync(IdentifiableObject structureItemIdentifier, bool isOverridden, CancellationToken cancellationToken = default);

    Task SetTableSettingsInheritanceAsync(IdentifiableObject structureItemIdentifier, bool inherit, CancellationToken cancellationToken = default);

    Task EditColumnPositionsAsync(IdentifiableObject structureItemIdentifier, List<int> tableColumnDefinitionsIdentifiers, CancellationToken cancellationToken = default);

    /// <summary>
    /// Both ids are plain integers, and no structure item is passed.
    /// </summary>
    Task EditMeasureUnitForColumnAsync(int tableColumnDefinitionId, int measureUnitId, CancellationToken cancellationToken = default);
}
