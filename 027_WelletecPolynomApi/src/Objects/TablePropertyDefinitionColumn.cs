/*
 * Represents a column of a table property definition as a contract property source that also
 * carries an "unique in table" flag and a link back to its table definition. The flag is read
 * through `RequestData` and written through `SendData`, both using a cached field. Switching
 * uniqueness on or off as a remote operation goes through the async proxy calls. The `SetValue`
 * and `GetValue` overrides let the base class handle an index first. Only indexes the base does
 * not claim are matched against this class's own meta entries.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Objects;

internal class TablePropertyDefinitionColumn(ApiObjectMeta apiObjectMeta, int objectId)
    : ContractPropertySource(apiObjectMeta, objectId), ITablePropertyDefinitionColumn
{
    private bool _isUniqueInTable;
    private ITablePropertyDefinition? _tablePropertyDefinition;

    public bool IsUniqueInTable
    {
        get => RequestData(Meta.TablePropertyDefinitionColumn.IsUniqueInTable, ref _isUniqueInTable);
        set => SendData(Meta.TablePropertyDefinitionColumn.IsUniqueInTable, ref _isUniqueInTable, value);
    }

    public ITablePropertyDefinition? TablePropertyDefinition
        => RequestData(Meta.TablePropertyDefinitionColumn.TablePropertyDefinition, ref _tablePropertyDefinition);

    public IAsyncOperation? SetIsUniqueInTableAsync()
        => ProxyClient.Execute<IAsyncOperation, ITablePropertyDefinitionColumn>(
            this,
            Meta.TablePropertyDefinitionColumn.SetIsUniqueInTableAsync);

    public IAsyncOperation? ResetIsUniqueInTableAsync()
        => ProxyClient.Execute<IAsyncOperation, ITablePropertyDefinitionColumn>(
            this,
            Meta.TablePropertyDefinitionColumn.ResetIsUniqueInTableAsync);

    protected override bool SetValue(byte index, object value)
    {
        // Base members are checked first, so an index claimed by the base never reaches this
        // class's fields.
        if (base.SetValue(index, value))
            return true;

        // Returning false tells the caller that no level recognised the index.
        if (Meta.TablePropertyDefinitionColumn.IsUniqueInTable.Match(index))
            _isUniqueInTable = (bool)value;
        else if (Meta.TablePropertyDefinitionColumn.TablePropertyDefinition.Match(index))
            _tablePropertyDefinition = (ITablePropertyDefinition?)value;
        else
            return false;

        return true;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        // Only the uniqueness flag is answered here; the table definition field is set through
        // `SetValue` but not returned by this method.
        if (Meta.TablePropertyDefinitionColumn.IsUniqueInTable.Match(index))
            value = _isUniqueInTable;
        else
            return false;

        return true;
    }
}
