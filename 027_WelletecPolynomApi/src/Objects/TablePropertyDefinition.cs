/*
 * Represents a table-typed property definition on the client side and turns table values into the
 * wire format. Most operations forward to the remote side through `ProxyClient.Execute`, passing
 * this object and a meta method descriptor. The three collection properties are created on first
 * access and kept in private fields. Serialization builds a nested `[columns, rowIds, rows]`
 * array. Each cell in that array is serialized by the property definition of the contract property
 * source at the same position.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;

namespace Welletec.Polynom.Api.Objects;

internal class TablePropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId)
    : PropertyDefinition(apiObjectMeta, objectId), ITablePropertyDefinition
{
    /// <summary>
    /// Each field is passed by `ref` to `EnsureManagedCollection`, so the helper can store the
    /// collection it creates and reuse it on later reads.
    /// </summary>
    private ManagedApiCollection? _columns;
    private ManagedApiCollection? _allPropertySources;
    private ManagedApiCollection? _contractPropertySources;

    public IApiReadOnlyCollection<ITablePropertyDefinitionColumn> Columns
        => EnsureManagedCollection<ITablePropertyDefinitionColumn>(Meta.TablePropertyDefinition.Columns, ref _columns);

    public IApiReadOnlyCollection<IPropertySource> AllPropertySources
        => EnsureManagedCollection<IPropertySource>(Meta.IntfContract.AllPropertySources, ref _allPropertySources);

    public IApiReadOnlyCollection<IContractPropertySource> ContractPropertySources
        => EnsureManagedCollection<IContractPropertySource>(Meta.IntfContract.ContractPropertySources, ref _contractPropertySources);

    /// <summary>
    /// Delegates to the base `AssignPropertyValue` and casts the result, so the base call must
    /// return an `ITablePropertyValue` or the cast throws.
    /// </summary>
    public ITablePropertyValue AssignTablePropertyValue(
        IPropertyValueOwner owner, IContract contract, ITablePropertyValueData data)
        => (ITablePropertyValue)AssignPropertyValue(owner, contract, data);

    public ITablePropertyValue EnsurePropertyValue(IContract contract, IPropertyValueOwner owner)
        => ProxyClient.Execute<ITablePropertyValue, ITablePropertyDefinition>(
            this,
            Meta.TablePropertyDefinition.EnsurePropertyValueByContractAndOwner,
            contract, owner);

    public bool RemovePropertyValue(IContract contract, IPropertyValueOwner owner)
        => ProxyClient.Execute<bool, ITablePropertyDefinition>(
            this,
            Meta.TablePropertyDefinition.RemovePropertyValueByContractAndOwner,
            contract, owner);

    public ITablePropertyValueData CreateTablePropertyValueData(
        IAbstractValue[][] value,
        ITablePropertyValueColumnData[] columns,
        int[] rowIds)
        => new TablePropertyValueData(this, value, columns, rowIds);

    /// <summary>
    /// Passes null for both columns and row ids, so the data carries cell values only.
    /// </summary>
    public ITablePropertyValueData CreateTablePropertyValueData(IAbstractValue[][] value)
        => new TablePropertyValueData(this, value, null, null);

    /// <summary>
    /// Built locally with no remote call; formula and measure unit may be null.
    /// </summary>
    public ITablePropertyValueColumnData CreateTablePropertyValueColumnData(
        IFormula? formula, IMeasureUnit? measureUnit, int width, bool isFormulaOverriddenByNull)
        => new TablePropertyValueColumnData
           {
               Formula = formula,
               MeasureUnit = measureUnit,
               Width = width,
               IsFormulaOverriddenByNull = isFormulaOverriddenByNull
           };

    public bool CanCreatePropertySource(
        IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd)
        => ProxyClient.Execute<bool, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd,
            definition, linkDefinitionEnd);

    /// <summary>
    /// `storageType` is sent as a byte rather than as the enum.
    /// </summary>
    public IPropertySource CreatePropertySource(
        IPropertyDefinition definition, Guid? id, ObjectStorageType storageType)
        => ProxyClient.Execute<IPropertySource, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CreatePropertySourceByDefinitionAndIdAndStorageType,
            definition, id, (byte)storageType);

    public IPropertySource CreatePropertySource(
        IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd, Guid? id, ObjectStorageType storageType)
        => ProxyClient.Execute<IPropertySource, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType,
            definition, linkDefinitionEnd, id, (byte)storageType);

    public IPropertySource CreatePropertySource(
        ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, Guid? id,
        ObjectStorageType storageType)
        => ProxyClient.Execute<IPropertySource, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType,
            linkDefinitionEnd, linkedConceptPropertySource, id, (byte)storageType);

    public ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(IPropertySource propertySource)
        => ProxyClient.Execute<ITablePropertyDefinitionColumn, ITablePropertyDefinition>(
            this, Meta.TablePropertyDefinition.GetTablePropertyDefinitionColumnByPropertySource, propertySource);

    public IContractRealization GetContractRealization(IPropertyOwner propertyOwner)
        => ProxyClient.Execute<IContractRealization, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.GetContractRealizationByPropertyOwner,
            propertyOwner);

    public bool CanCreatePropertySource(IPropertyDefinition definition)
        => ProxyClient.Execute<bool, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CanCreatePropertySourceByDefinition,
            definition);

    public bool CanCreatePropertySource(
        ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        => ProxyClient.Execute<bool, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource,
            linkDefinitionEnd, linkedConceptPropertySource);

    public bool DeletePropertySource(IPropertySource propertySource)
        => ProxyClient.Execute<bool, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.DeletePropertySourceByPropertySource,
            propertySource);

    public IPropertySource GetPropertySource(string propDefCode)
        => ProxyClient.Execute<IPropertySource, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.GetPropertySourceByPropDefCode,
            propDefCode);

    public IContractPropertySource GetContractPropertySource(IPropertySource propertySource)
        => ProxyClient.Execute<IContractPropertySource, ITablePropertyDefinition>(
            this,
            Meta.IntfContract.GetContractPropertySourceByPropertySource,
            propertySource);

    /// <summary>
    /// The default value is an empty table with no column data and no row ids.
    /// </summary>
    public override IPropertyValueData GetDefaultPropertyValueData()
        => new TablePropertyValueData(this, [], null, null);

    /// <summary>
    /// The incoming object must be a jagged `IAbstractValue` array; any other shape throws
    /// `InvalidCastException` at the cast.
    /// </summary>
    public override IPropertyValueData ToApiPropValueDataDeserializeInternal(object propertyValue)
        => CreateTablePropertyValueData((IAbstractValue[][])propertyValue);

    public override ApiPropValueData? ToApiPropValueDataSerialize(IPropertyValueData? propertyValue)
    {
        // A null value serializes to null, not to an empty table.
        if (propertyValue == null)
            return null;

        // The value data must also implement `ITableValue`, because row ids and column data are
        // read through that interface.
        var tableValue = (ITableValue)propertyValue;
        var value = tableValue.Value;
        var rowIds = tableValue.RowIds;
        // Null column data stays null. Otherwise every element must be an
        // `ITablePropertyValueColumnData`, or `Cast` throws while the array is filled.
        var columns = tableValue.Columns?.Cast<ITablePropertyValueColumnData>().ToArray();
        return TableToData(value, rowIds, columns);
    }

    public ApiPropValueData TableToData(
        IAbstractValue[][] value, IReadOnlyList<int> rowIds, ITablePropertyValueColumnData[]? columns)
    {
        // `rows` is placed into `data` right away. Because arrays are references, filling `rows`
        // in the loop below also fills `data[2]`.
        var rows = new object?[value.Length][];
        object?[] data =
            [
                null, // columns
                rowIds, // rowIds
                rows // value
            ];

        // Stays null when no column data is given, which leaves `data[0]` null.
        object?[]? dataColumns = null;
        if (columns != null)
        {
            dataColumns = new object[columns.Length];
            var i = 0;
            foreach (var tableData in columns)
            {
                // Each column becomes a four-slot array. Formula and measure unit are sent by id
                // (null when absent), followed by the width and the flag.
                object?[] columnData =
                    [
                        tableData.Formula?.Id, // formula
                        tableData.MeasureUnit?.Id, // measureUnit
                        tableData.Width, // width
                        tableData.IsFormulaOverriddenByNull // IsFormulaOverriddenByNull
                    ];
                dataColumns[i++] = columnData;
            }
        }

        var rowIndex = 0;
        foreach (var values in value)
        {
            // `rowData` is sized by this row's cell count, while `j` walks
            // `ContractPropertySources`. Each row therefore needs at least as many cells as there
            // are sources. For example, with 3 sources a row of 2 cells fails at `j = 2`.
            object?[] rowData = new object[values.Length];
            rows[rowIndex++] = rowData;

            var j = 0;
            foreach (var cpSource in ContractPropertySources)
            {
                // Cells are matched to sources by position: cell `j` is serialized by the
                // definition of the j-th contract property source. The cast requires that
                // definition to be the concrete `PropertyDefinition` class.
                var propertyDefinition = cpSource.GetPropertyDefinition();
                var definition = (PropertyDefinition)propertyDefinition;

                // Each cell must also be an `IPropertyValueData`, so the cell's own definition can
                // serialize it.
                var abstractValue = (IPropertyValueData)values[j];
                rowData[j] = definition.ToApiPropValueDataSerialize(abstractValue);
                j++;
            }
        }

        // Fills the columns slot last. The rowIds and rows slots were set when `data` was created.
        data[0] = dataColumns;

        // The hash is computed from the bytes of a new `TablePropertyValueData` built from the
        // original values, not from the serialized `data` array.
        var propValue = new TablePropertyValueData(this, value, columns, rowIds);
        var hash = ValueHash.Create(propValue.ToBytes());
        return new ApiPropValueData(PropertyType.Table, hash, data);
    }
}
