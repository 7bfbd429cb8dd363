/*
 * Serves table views of groups and their table settings through the Polynom API session, turning
 * web request models into API identifiers with TicketModels and mapping API objects back through
 * the mapper. The ITableDataService methods only convert requests and delegate to the public
 * methods below them. GetAsync builds a table for a group, keeps it in _table, reapplies the
 * requested filters and sorting, and maps one page of it. GetUniqueCellValuesAsync reads that kept
 * table, so it only finds columns after GetAsync has run on the same instance. The three per-user
 * settings methods set _table to null after committing, and shared settings changes run through
 * Transaction.
 */
using System.Linq.Expressions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IPropertyValueContainer = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container.IPropertyValueContainer;
using ITableModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView.ITable;
using IHierarchicalTableSettingsModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView.IHierarchicalTableSettings;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.TableViewGroup;

/// <summary>
/// An instance keeps the last built table and the last applied filters and sorts in fields. Calls
/// on one instance therefore share that state, and the order of calls matters: GetAsync fills
/// _table, later calls read it, and per-user settings changes clear it.
/// </summary>
public class TableRepository : Repository<Api.Data.TableViewGroup.Table>, ITableDataService
{
    /// <summary>
    /// The mapper and session go to the base repository; the logger is only stored in Logger.
    /// </summary>
    public TableRepository(ILogger<TableRepository> logger, IPolynomApiMapper mapper, ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }

    public ILogger<TableRepository> Logger { get; }

    #region ITableDataService: the requests go to the methods below

    /// <inheritdoc/>
    public async Task<ITableModel> GetTableAsync(IGetTableRequest request, CancellationToken cancellationToken = default)
        => TicketModels.ToTable(await GetAsync(TicketModels.ToOldId(request.StructureItem)!, request.Filters?.Select(TicketModels.ToFilter).ToList(), request.Sorting?.Select(TicketModels.ToSort).ToList(), request.PageNumber, request.PageSize, cancellationToken), Mapper.Mapper);

    /// <inheritdoc/>
    public async Task<IPropertyValueContainer> GetFilterValues(IGetFilterValuesRequest request, CancellationToken cancellationToken = default)
        => new Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container.PropertyValueContainer { Values = PropertyModels.ToValues(await GetUniqueCellValuesAsync(TicketModels.ToOldId(request.PropertyQualifier)!, cancellationToken) ?? new AblePropertyValues()) };

    /// <inheritdoc/>
    public async Task<IGetColumnsInfoResponse> GetColumnsInfoAsync(IGetColumnsInfoRequest request, CancellationToken cancellationToken = default)
        => new Welletec.Polynom.Web.Api.Data.Responses.Table.GetColumnsInfoResponse { Contracts = (await GetContractsAsync(TicketModels.ToOldId(request.Group)!, cancellationToken)).Select(TicketModels.ToContract).ToList() };

    /// <inheritdoc/>
    public Task ResetUserSettingsAsync(IResetSettingsForUserRequest request, CancellationToken cancellationToken = default)
        => ResetUserSettingsAsync(TicketModels.ToOldId(request.StructureItem)!, cancellationToken);

    /// <inheritdoc/>
    public async Task<IHierarchicalTableSettingsModel> GetSettingsAsync(IGetTableSettingsRequest request, CancellationToken cancellationToken = default)
        => TicketModels.ToSettings(await GetSettingsAsync(TicketModels.ToOldId(request.StructureItem)!, cancellationToken));

    /// <inheritdoc/>
    public Task UpdateColumnsForUserAsync(IUpdateColumnsForUserRequest request, CancellationToken cancellationToken = default)
        => EditColumnsForCurrentUserAsync(TicketModels.ToOldId(request.StructureItem)!, request.TableColumnDefinitions.Select(x => TicketModels.ToOldId(x)!).ToList(), cancellationToken);

    /// <inheritdoc/>
    public async Task<IHierarchicalTableSettingsModel> SetOverrideTableSettingsAsync(ISetOverrideSettingRequest request, CancellationToken cancellationToken = default)
        => TicketModels.ToSettings(await SetTableSettingsOverrideAsync(TicketModels.ToOldId(request.StructureItem)!, request.IsOverridden, cancellationToken));

    /// <inheritdoc/>
    public Task SetTableSettingsInheritanceAsync(ISetInheritanceSettings request, CancellationToken cancellationToken = default)
        => SetTableSettingsInheritanceAsync(TicketModels.ToOldId(request.StructureItem)!, request.Inherit, cancellationToken);

    /// <inheritdoc/>
    public async Task<IHierarchicalTableSettingsModel> CreateTableColumnDefinitionAsync(ICreateTableColumnDefinitionRequest request, CancellationToken cancellationToken = default)
        => TicketModels.ToSettings(await CreateTableColumnDefinitionAsync(TicketModels.ToOldId(request.StructureItem)!, TicketModels.ToOldId(request.TableColumnDefinition)!, cancellationToken));

    /// <inheritdoc/>
    public Task DeleteTableColumnDefinitionAsync(IDeleteTableColumnDefinitionRequest request, CancellationToken cancellationToken = default)
        => DeleteTableColumnDefinitionAsync(TicketModels.ToOldId(request.StructureItem)!, request.TableColumnDefinition.ObjectId, cancellationToken);

    /// <inheritdoc/>
    public Task UpdatePositionOfColumnsAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default)
        => EditColumnPositionsAsync(TicketModels.ToOldId(request.StructureItem)!, request.TableColumnDefinitions.Select(x => x.ObjectId).ToList(), cancellationToken);

    /// <inheritdoc/>
    public Task UpdatePositionOfColumnsForUserAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default)
        => EditColumnsPositionsForCurrentUserAsync(TicketModels.ToOldId(request.StructureItem)!, request.TableColumnDefinitions.Select(x => TicketModels.ToOldId(x)!).ToList(), cancellationToken);

    /// <inheritdoc/>
    public Task UpdateMeasureUnitOfColumnAsync(IUpdateMeasureUnitOfColumnRequest request, CancellationToken cancellationToken = default)
        => EditMeasureUnitForColumnAsync(request.TableColumnDefinition.ObjectId, request.MeasureUnit.ObjectId, cancellationToken);

    #endregion

    private IdentifiableObject _group = new IdentifiableObject { ObjectId = 0, TypeId = 0 };

    /// <summary>
    /// Holds the table built by the last GetAsync call. It is null before the first call and after
    /// a per-user settings change commits. While it is null, GetUniqueCellValuesAsync returns an
    /// empty value set.
    /// </summary>
    private ITable? _table;

    /// <summary>
    /// The filters last applied to _table. After GetAsync this is the same list object the caller
    /// passed, or a new empty list when the caller passed null.
    /// </summary>
    private List<ColumnFilterData> _filters = new();

    /// <summary>
    /// The sorts last applied to _table, stored the same way as _filters.
    /// </summary>
    private List<ColumnSortData> _sorts = new();

    /// <summary>
    /// Builds a fresh table for the group on every call, resets and applies the given filters,
    /// resets and applies the given sorting, then maps the requested page. A group that cannot be
    /// found yields an empty Table rather than an exception.
    /// </summary>
    public async Task<Api.Data.TableViewGroup.Table> GetAsync(IdentifiableObject group, List<ColumnFilterData> filters, List<ColumnSortData> sorts, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
    {
        if (_group.ObjectId != group.ObjectId || _group.TypeId != group.TypeId)
        {
            _group = new IdentifiableObject { ObjectId = group.ObjectId, TypeId = group.TypeId };
        }

        // A null lookup returns an empty result here, while GetContractsAsync throws for the same
        // case.
        var groupInstance = Session.Objects.Get<IBaseGroup>(CreateIdentifier(group));
        if (groupInstance is null)
        {
            return new Api.Data.TableViewGroup.Table();
        }

        // The value Run produces is itself a task; it is started and then waited on synchronously,
        // and its Result becomes _table. The previous table is replaced on each call, so filters
        // and sorts are always applied to a new table.
        var tableOperation = await Run(() => groupInstance.CreateTableAsync(), cancellationToken);
        tableOperation.Start();
        tableOperation.Wait();
        _table = tableOperation.Result;

        var useActualTable = true;

        // A null filter list becomes empty, so passing null leaves the new table with no filters
        // and stores an empty list in _filters.
        filters ??= new List<ColumnFilterData>();

        foreach (var filter in filters)
        {
            if (_filters.FirstOrDefault(x => x.PropertyQualifier.Equals(filter.PropertyQualifier) && Equals(x.Value, filter.Value)) is null)
            {
                useActualTable = true;
                break;
            }
        }

        if (filters.Count != _filters.Count)
        {
            useActualTable = true;
        }

        if (useActualTable)
        {
            // Clearing every filter first means a column that had a filter before and is not in
            // the request ends up unfiltered.
            _table.ResetFilters();
            foreach (var filter in filters)
            {
                // Columns are matched by property qualifier through IdentifierEquals. A filter
                // whose column is not in this table is skipped without an error.
                var column = _table.Columns.FirstOrDefault(x => IdentifierEquals(x.PropertyQualifier, filter.PropertyQualifier));
                if (column is null)
                {
                    continue;
                }

                // A null filter value explicitly clears that column's filter, then the next filter
                // is handled.
                if (filter.Value is null)
                {
                    column.FilterValue = null;
                    continue;
                }

                // The requested value is not assigned directly. It is compared with each non-null
                // unique cell value of the column, and the table's own matching value object is
                // assigned. If nothing matches, the column keeps the cleared filter. If several
                // values match, the last one wins.
                foreach (var val in column.UniqueCellValues)
                {
                    if (val.PropertyValue is null)
                    {
                        continue;
                    }

                    if (IdentifierEquals(val.PropertyValue, filter.Value))
                    {
                        column.FilterValue = val.PropertyValue;
                    }
                }
            }

            // Filters take effect only once every column has its FilterValue set.
            _table.ApplyFilters();

            _filters = filters;
        }

        var useActualSorting = true;

        // A null sort list becomes empty, so the loop below sets every column to no ordering.
        sorts ??= new List<ColumnSortData>();

        foreach (var sort in sorts)
        {
            if (_sorts.FirstOrDefault(x => x.PropertyQualifier.Equals(sort.PropertyQualifier) && x.OrderType == sort.OrderType) is null)
            {
                useActualSorting = true;
                break;
            }
        }

        if (sorts.Count != _sorts.Count)
        {
            useActualSorting = true;
        }

        if (useActualSorting)
        {
            // Every column is set to None first, so only the columns in this request end up
            // sorted.
            foreach (var tableColumn in _table.Columns)
            {
                tableColumn.OrderType = Polynom.Api.OrderType.None;
            }

            foreach (var sort in sorts)
            {
                var column = _table.Columns.FirstOrDefault(x => IdentifierEquals(x.PropertyQualifier, sort.PropertyQualifier));

                if (column is null)
                {
                    continue;
                }

                // Maps the web order type to the API one. Asc gives Asc, Desc gives Desc, and any
                // other value gives None, which leaves the column unsorted.
                column.OrderType = sort.OrderType switch
                {
                    Api.Data.TableViewGroup.OrderType.Asc => Polynom.Api.OrderType.Asc,
                    Api.Data.TableViewGroup.OrderType.Desc => Polynom.Api.OrderType.Desc,
                    _ => Polynom.Api.OrderType.None
                };
            }

            // Sorting is applied after all column order types are set.
            _table.ApplySorting();

            _sorts = sorts;
        }

        // Paging is done by the mapper from the page number and size. The current user's
        // ViewApplicableOnly option is passed along with them.
        return Mapper.Map(_table, pageNumber, pageSize, Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly);
    }

    /// <summary>
    /// Returns the distinct cell values of one column of the table kept by the last GetAsync call.
    /// It returns an empty container when no table is kept, and throws DataNotFoundException when
    /// that table has no column whose qualifier matches both the ObjectId and the TypeId cast to
    /// ObjectType.
    /// </summary>
    public async Task<AblePropertyValues?> GetUniqueCellValuesAsync(IdentifiableObject propertyQualifierId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var result = new AblePropertyValues();

            if (_table is null)
            {
                return result;
            }

            var column = _table.Columns.FirstOrDefault(x => x.PropertyQualifier.ObjectId == propertyQualifierId.ObjectId && x.PropertyQualifier.ObjectType == (ObjectType)propertyQualifierId.TypeId);

            if (column is null)
            {
                throw DataNotFoundException.TableColumn();
            }

            foreach (var cellValue in column.UniqueCellValues)
            {
                // Each cell value is mapped into the same result container, so the container ends
                // up with the values of the whole column. Null property values are not skipped
                // here, unlike the filter matching in GetAsync.
                Mapper.Map(cellValue.PropertyValue, result, null, null);
            }

            return result;
        }, cancellationToken);
    }

    /// <summary>
    /// Lists the contracts of a group's table and, under each, the properties that can be columns,
    /// with IsSelected marking those currently shown. It builds its own table and leaves _table,
    /// _filters and _sorts untouched. It throws DataNotFoundException when the group is missing.
    /// </summary>
    public async Task<List<TableContract>> GetContractsAsync(IdentifiableObject group, CancellationToken cancellationToken = default)
    {
        // Keyed by contract ObjectId, so each contract gets exactly one TableContract however many
        // properties it has.
        var tableContracts = new Dictionary<int, TableContract>();

        var groupInstance = Session.Objects.Get<IBaseGroup>(CreateIdentifier(group));

        if (groupInstance is null)
        {
            throw DataNotFoundException.BaseGroup();
        }

        // Returns the TableContract for a contract, mapping and storing it on the first request
        // and reusing it afterwards. A null contract throws ArgumentNullException.
        TableContract GetTableContract(IContract contract)
        {
            if (tableContracts is null || contract is null)
            {
                throw new ArgumentNullException(nameof(contract));
            }

            if (!tableContracts.TryGetValue(contract.ObjectId, out var tableContract))
            {
                tableContract = Mapper.Map<IContract, TableContract>(contract);
                tableContracts.Add(contract.ObjectId, tableContract);
            }

            return tableContract;
        }

        // The table is produced the same way as in GetAsync: the task from Run is started and
        // waited on synchronously.
        var tableOperation = await Run(() => groupInstance.CreateTableAsync(), cancellationToken);
        tableOperation.Start();
        tableOperation.Wait();
        var table = tableOperation.Result;

        var columnList = table.Columns.GetRange(0, int.MaxValue);
        // Keyed by qualifier identifier so default columns can be removed from it. ToDictionary
        // throws if two columns share an identifier.
        var columns = columnList.ToDictionary(i => i.PropertyQualifier.Identifier, i => i);

        var defaultColumnsPropertyQualifiers = table.DefaultColumnsPropertyQualifiers.GetRange(0, int.MaxValue);

        // Each default qualifier that is a concept property source is listed. It is marked
        // selected only if the table also shows it, and removing it from columns keeps the next
        // loop from adding it a second time.
        foreach (var columnPropertyQualifier in defaultColumnsPropertyQualifiers)
        {
            if (columnPropertyQualifier is IConceptPropertySource propertySource)
            {
                var tableContractProperty = Mapper.Map<IConceptPropertySource, TableContractProperty>(propertySource);
                if (columns.Remove(columnPropertyQualifier.Identifier))
                {
                    tableContractProperty.IsSelected = true;
                }

                GetTableContract(propertySource.Contract).Properties.Add(tableContractProperty);
            }
        }

        // The columns left over are shown but not among the defaults. They are listed as selected
        // under the column's own contract. For example, with defaults A and B and shown columns B
        // and C, A is unselected while B and C are selected.
        foreach (var column in columns.Values)
        {
            if (column.PropertyQualifier is IConceptPropertySource propertySource)
            {
                var tableContractProperty = Mapper.Map<IConceptPropertySource, TableContractProperty>(propertySource);
                tableContractProperty.IsSelected = true;
                GetTableContract(column.Contract).Properties.Add(tableContractProperty);
            }
        }

        return tableContracts.Values.ToList();
    }

    /// <summary>
    /// Makes the current user's personal column set equal to the given list inside one transaction,
    /// creating the personal settings when missing and turning their override on. It returns
    /// without error when the group does not carry table settings.
    /// </summary>
    public async Task EditColumnsForCurrentUserAsync(IdentifiableObject group, List<IdentifiableObject> columns, CancellationToken cancellationToken = default)
    {
        await Run(() =>
            {
                if (Session.Objects.Get<IBaseGroup>(CreateIdentifier(group)) is not IStructureItemWithTableSettings structureItemWithTableSettings)
                {
                    return false;
                }

                var transaction = Session.Objects.StartTransaction();
                try
                {
                    // Personal settings are created on the first edit so there is something to add
                    // columns to.
                    if (structureItemWithTableSettings.TableSettingsForCurrentUser is null)
                    {
                        structureItemWithTableSettings.CreateTableSettingsForUser(Session.SecurityManager.CurrentUser);
                    }

                    if (structureItemWithTableSettings.TableSettingsForCurrentUser is null)
                    {
                        return false;
                    }

                    // Starts as every column the user has now. Each requested column is removed
                    // from it when found, so whatever is left at the end is no longer wanted.
                    var tableColumnDefinitionsToRemove = structureItemWithTableSettings.TableSettingsForCurrentUser.TableColumnDefinitions.GetRange(0, int.MaxValue)
                        .ToDictionary(i => i.PropertyQualifier.Identifier, i => i);

                    var columnsIdentifiers = columns.Select(CreateIdentifier);

                    // The override is turned on before editing, so the personal columns are used
                    // instead of the shared ones.
                    structureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser = true;

                    foreach (var columnIdentifier in columnsIdentifiers)
                    {
                        // если колонка не выбрана - выбираем
                        if (!tableColumnDefinitionsToRemove.Remove(columnIdentifier))
                        {
                            // A column identifier is looked up as a concept property source first,
                            // and as a property definition only if that lookup gives null.
                            var propertyQualifier = Session.Objects.Get<IConceptPropertySource>(columnIdentifier)
                                                    ?? (IPropertyQualifier?)Session.Objects.Get<IPropertyDefinition>(columnIdentifier);

                            structureItemWithTableSettings.TableSettingsForCurrentUser.CreateTableColumnDefinition(propertyQualifier);
                        }
                    }

                    // убираем колонки, которые не выбраны в UI
                    foreach (var tableColumnDefinition in tableColumnDefinitionsToRemove.Values)
                    {
                        // For example, with current columns A and B and a request for B and C: C
                        // was created above and A is deleted here, leaving B and C.
                        structureItemWithTableSettings.TableSettingsForCurrentUser.DeleteTableColumnDefinition(tableColumnDefinition.PropertyQualifier);
                    }

                    transaction.Commit();
                    _table = null; // сбросить таблицу, чтобы новые настройки применились
                    return true;
                }
                catch (Exception)
                {
                    // On any exception the transaction is rolled back and the exception is
                    // rethrown to the caller.
                    transaction.Rollback();
                    throw;
                }
            }, cancellationToken
        );
    }

    /// <summary>
    /// Sets the order of the current user's personal columns to the order of the given list, inside
    /// one transaction.
    /// </summary>
    public async Task EditColumnsPositionsForCurrentUserAsync(IdentifiableObject group, List<IdentifiableObject> columns, CancellationToken cancellationToken = default)
    {
        await Run(() =>
            {
                if (Session.Objects.Get<IBaseGroup>(CreateIdentifier(group)) is not IStructureItemWithTableSettings structureItemWithTableSettings)
                {
                    return false;
                }

                var transaction = Session.Objects.StartTransaction();
                try
                {
                    // Turning the override on creates the personal settings on the first edit, as a
                    // copy of the effective columns, so they can be reordered.
                    structureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser = true;
                    // If turning the override on still leaves no personal settings, nothing is
                    // reordered.
                    if (structureItemWithTableSettings.TableSettingsForCurrentUser is null)
                    {
                        return false;
                    }

                    int currentIndex = 0;
                    // Positions follow the list order: for columns [C, A, B], C gets 0, A gets 1
                    // and B gets 2.
                    foreach (var columnIdentifier in columns.Select(CreateIdentifier))
                    {
                        var propertyQualifier = Session.Objects.Get<IConceptPropertySource>(columnIdentifier)
                                                ?? (IPropertyQualifier?)Session.Objects.Get<IPropertyDefinition>(columnIdentifier);
                        structureItemWithTableSettings.TableSettingsForCurrentUser.SetColumnPosition(propertyQualifier, currentIndex++);
                    }

                    transaction.Commit();
                    _table = null; // сбросить таблицу, чтобы новые настройки применились
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }, cancellationToken
        );
    }

    /// <summary>
    /// Turns the current user's override off so the shared settings apply again. Personal settings
    /// are not deleted, and the transaction is committed and _table cleared even when the user had
    /// no personal settings.
    /// </summary>
    public async Task ResetUserSettingsAsync(IdentifiableObject group, CancellationToken cancellationToken = default)
    {
        await Run(() =>
            {
                if (Session.Objects.Get<IBaseGroup>(CreateIdentifier(group)) is not IStructureItemWithTableSettings structureItemWithTableSettings)
                {
                    return false;
                }

                var transaction = Session.Objects.StartTransaction();
                try
                {
                    if (structureItemWithTableSettings.TableSettingsForCurrentUser is not null)
                    {
                        structureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser = false;
                    }

                    transaction.Commit();
                    _table = null; // сбросить таблицу, чтобы настройки применились
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }, cancellationToken
        );
    }

    /// <summary>
    /// Maps the item's table settings and fills in, for each column definition, either its property
    /// definition or its concept property source, and collects the measure entities of columns that
    /// have a measure unit. It throws DataNotFoundException when the item has no table settings.
    /// </summary>
    public async Task<HierarchicalTableSettings> GetSettingsAsync(IdentifiableObject structureItemIdentifier, CancellationToken cancellationToken = default)
    {
        return await Run<HierarchicalTableSettings>(() =>
        {
            var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

            if (structureItemWithTableSettings is null)
            {
                throw DataNotFoundException.StructureItemWithTableSettings();
            }

            var tableSettings = Mapper.Map<IHierarchicalTableSettings, HierarchicalTableSettings>(structureItemWithTableSettings.TableSettings);
            foreach (var tableSettingsTableColumnDefinition in tableSettings.TableColumnDefinitions)
            {
                if (tableSettingsTableColumnDefinition.PropertyQualifier != null)
                {
                    // A qualifier that resolves to a property definition gets it attached.
                    // Otherwise it is treated as a concept property source.
                    IPropertyDefinition? propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(tableSettingsTableColumnDefinition.PropertyQualifier));
                    if (propertyDefinition is not null)
                    {
                        var propertyDefinitionType = Mapper.Map<IPropertyDefinition, Api.Data.Definition.PropertyDefinition>(propertyDefinition);
                        tableSettingsTableColumnDefinition.PropertyQualifier.PropertyDefinition = propertyDefinitionType;
                    }
                    else
                    {
                        IConceptPropertySource propertySource = Session.Objects.Get<IConceptPropertySource>(CreateIdentifier(tableSettingsTableColumnDefinition.PropertyQualifier.ObjectId, tableSettingsTableColumnDefinition.PropertyQualifier.TypeId));
                        Api.Data.Definition.ConceptPropertySource propertySourceType = Mapper.Map<IConceptPropertySource, Api.Data.Definition.ConceptPropertySource>(propertySource);

                        // Inherited sources also get the name of the contract that owns the
                        // property.
                        if (propertySourceType.IsInherited)
                        {
                            propertySourceType.PropertySource.OwnerContractName = propertySource.PropertySource.OwnerContract.GetName();
                        }

                        // Linked sources also get the name of the link definition end.
                        if (propertySourceType.PropertySource.IsLinked)
                        {
                            propertySourceType.PropertySource.LinkDefinitionEndName = propertySource.PropertySource.LinkDefinitionEnd.Name;
                        }

                        tableSettingsTableColumnDefinition.PropertyQualifier.ConceptPropertySource = propertySourceType;
                    }
                }

                // One measure entity is added for each column that has a measure unit. The entity
                // is looked up by the unit's MeasureEntity id with the fixed MeasureEntity type.
                if (tableSettingsTableColumnDefinition.MeasureUnit is not null)
                {
                    var measureEntity = Session.Objects.Get<IMeasureEntity>(CreateIdentifier(tableSettingsTableColumnDefinition.MeasureUnit.MeasureEntity.ObjectId, IdentifiableObjectType.MeasureEntity));
                    var measureEntityType = Map<IMeasureEntity, Welletec.Polynom.Web.Api.Data.Measurement.MeasureEntity>(measureEntity);
                    tableSettings.MeasureEntities.Add(measureEntityType);
                }
            }

            return tableSettings;
        }, cancellationToken);
    }

    /// <summary>
    /// Adds a column definition to the item's shared table settings and returns the settings read
    /// back through GetSettingsAsync. The lookups and the change run directly rather than inside
    /// Run, and a missing item or qualifier throws DataNotFoundException.
    /// </summary>
    public async Task<HierarchicalTableSettings> CreateTableColumnDefinitionAsync(IdentifiableObject structureItemIdentifier, IdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default)
    {
        var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

        if (structureItemWithTableSettings is null)
        {
            throw DataNotFoundException.StructureItemWithTableSettings();
        }

        var propertyQualifier = Session.Objects.Get<IPropertyQualifier>(CreateIdentifier(propertyQualifierIdentifier.ObjectId, propertyQualifierIdentifier.TypeId));

        if (propertyQualifier is null)
        {
            throw DataNotFoundException.PropertyQualifier();
        }

        // The result of Transaction is discarded; the settings are read back afresh below.
        _ = Transaction(Session, () => structureItemWithTableSettings.TableSettings.CreateTableColumnDefinition(propertyQualifier));

        return await GetSettingsAsync(structureItemIdentifier, cancellationToken);
    }

    /// <summary>
    /// Deletes one column definition from the shared table settings by its ObjectId.
    /// SingleOrDefault throws InvalidOperationException if two definitions share that id, and a
    /// missing one throws DataNotFoundException.
    /// </summary>
    public async Task DeleteTableColumnDefinitionAsync(IdentifiableObject structureItemIdentifier, int tableColumnDefinitionId, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

            if (structureItemWithTableSettings is null)
            {
                throw DataNotFoundException.StructureItemWithTableSettings();
            }

            var tableColumnDefinition = structureItemWithTableSettings.TableSettings.TableColumnDefinitions.SingleOrDefault(x => x.ObjectId == tableColumnDefinitionId);

            if (tableColumnDefinition is null)
            {
                throw DataNotFoundException.TableColumnDefinition();
            }

            Transaction(Session, () => structureItemWithTableSettings.TableSettings.DeleteTableColumnDefinition(tableColumnDefinition));
        }, cancellationToken);
    }

    /// <summary>
    /// Sets whether the item's shared table settings inherit from above. A missing item throws
    /// DataNotFoundException.
    /// </summary>
    public async Task SetTableSettingsInheritanceAsync(IdentifiableObject structureItemIdentifier, bool inherit, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

            if (structureItemWithTableSettings is null)
            {
                throw DataNotFoundException.StructureItemWithTableSettings();
            }

            Transaction(Session, () => structureItemWithTableSettings.TableSettings.Inherit = inherit);
        }, cancellationToken);
    }

    /// <summary>
    /// Sets the override flag on the item's shared table settings, then returns the settings read
    /// back through GetSettingsAsync.
    /// </summary>
    public async Task<HierarchicalTableSettings> SetTableSettingsOverrideAsync(IdentifiableObject structureItemIdentifier, bool isOverridden, CancellationToken cancellationToken = default)
    {
        var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

        if (structureItemWithTableSettings is null)
        {
            throw DataNotFoundException.StructureItemWithTableSettings();
        }

        Transaction(Session, () => structureItemWithTableSettings.TableSettings.IsOverridden = isOverridden);

        return await GetSettingsAsync(structureItemIdentifier, cancellationToken);
    }

    /// <summary>
    /// Gives each existing shared column definition the position of its id in the given list. For
    /// definitions 7 and 9 with list [9, 7], 9 gets 0 and 7 gets 1. Ids in the list that match no
    /// definition are ignored.
    /// </summary>
    public async Task EditColumnPositionsAsync(IdentifiableObject structureItemIdentifier, List<int> tableColumnDefinitionsIdentifiers, CancellationToken cancellationToken = default)
    {
        await Run(
            () =>
            {
                var structureItemWithTableSettings = Session.Objects.Get<IStructureItemWithTableSettings>(CreateIdentifier(structureItemIdentifier.ObjectId, structureItemIdentifier.TypeId));

                if (structureItemWithTableSettings is null)
                {
                    throw DataNotFoundException.StructureItemWithTableSettings();
                }

                Transaction(Session, () =>
                {
                    foreach (var tableColumnDefinition in structureItemWithTableSettings.TableSettings.TableColumnDefinitions)
                    {
                        var index = tableColumnDefinitionsIdentifiers.FindIndex(x => x == tableColumnDefinition.ObjectId);
                        // A definition whose id is missing from the list throws
                        // InvalidObjectTypeException from inside the transaction.
                        if (index == -1)
                        {
                            throw new InvalidObjectTypeException(ErrorStrings.TableColumnDefinitionList);
                        }

                        structureItemWithTableSettings.TableSettings.SetColumnPosition(tableColumnDefinition, index);
                    }
                });
            }, cancellationToken
        );
    }

    /// <summary>
    /// Sets the measure unit of one column definition. Both objects are looked up by id with fixed
    /// identifier types, and a missing definition or unit throws DataNotFoundException before any
    /// change is made.
    /// </summary>
    public async Task EditMeasureUnitForColumnAsync(int tableColumnDefinitionId, int measureUnitId, CancellationToken cancellationToken = default)
    {
        await Run(
            () =>
            {
                var tableColumnDefinition = Session.Objects.Get<ITableColumnDefinition>(CreateIdentifier(tableColumnDefinitionId, IdentifiableObjectType.TableColumnDefinition));
                if (tableColumnDefinition is null)
                {
                    throw DataNotFoundException.TableColumnDefinition();
                }

                var measureUnit = Session.Objects.Get<IMeasureUnit>(CreateIdentifier(measureUnitId, IdentifiableObjectType.MeasureUnit));
                if (measureUnit is null)
                {
                    throw DataNotFoundException.MeasureUnit();
                }

                Transaction(Session, () => tableColumnDefinition.MeasureUnit = measureUnit);
            }, cancellationToken
        );
    }
}
