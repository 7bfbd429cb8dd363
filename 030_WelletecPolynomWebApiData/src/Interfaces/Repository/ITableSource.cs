/*
 * Declares table-view access: fetching a table, its filter values and column information. It also
 * manages hierarchical settings, including per-user column changes and resets, overrides,
 * inheritance, and column-definition create, delete, reorder and measure-unit changes. Every
 * method takes a single request object and a defaulted CancellationToken. Calls that return
 * IHierarchicalTableSettings hand back the resulting settings, while the rest return a bare Task.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ITableSource : IRepository<ITable>
{
    Task<ITable> GetTableAsync(IGetTableRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns an IPropertyValueContainer of values for filtering rather than table rows.
    /// </summary>
    Task<IPropertyValueContainer> GetFilterValues(IGetFilterValuesRequest request, CancellationToken cancellationToken = default);

    Task<IGetColumnsInfoResponse> GetColumnsInfoAsync(IGetColumnsInfoRequest request, CancellationToken cancellationToken = default);

    Task ResetUserSettingsAsync(IResetSettingsForUserRequest request, CancellationToken cancellationToken = default);

    Task<IHierarchicalTableSettings> GetSettingsAsync(IGetTableSettingsRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Acts at user level, as do ResetUserSettingsAsync and UpdatePositionOfColumnsForUserAsync;
    /// these return nothing, so current settings must be read again through GetSettingsAsync.
    /// </summary>
    Task UpdateColumnsForUserAsync(IUpdateColumnsForUserRequest request, CancellationToken cancellationToken = default);

    Task<IHierarchicalTableSettings> SetOverrideTableSettingsAsync(ISetOverrideSettingRequest request,
        CancellationToken cancellationToken = default);

    Task SetTableSettingsInheritanceAsync(ISetInheritanceSettings request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the settings with the new column definition in place, whereas
    /// DeleteTableColumnDefinitionAsync returns nothing, so post-delete settings need
    /// GetSettingsAsync.
    /// </summary>
    Task<IHierarchicalTableSettings> CreateTableColumnDefinitionAsync(ICreateTableColumnDefinitionRequest request, CancellationToken cancellationToken = default);
    Task DeleteTableColumnDefinitionAsync(IDeleteTableColumnDefinitionRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// This and UpdatePositionOfColumnsForUserAsync take the same IUpdatePositionOfColumnsRequest,
    /// so the choice of method alone tells the implementation whether the user-level reorder is
    /// meant.
    /// </summary>
    Task UpdatePositionOfColumnsAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default);
    Task UpdatePositionOfColumnsForUserAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default);
    Task UpdateMeasureUnitOfColumnAsync(IUpdateMeasureUnitOfColumnRequest request, CancellationToken cancellationToken = default);
}
