/*
 * Represents a table column as a proxy. Filter, filter value and ordering can be read and written,
 * while contract, definition, display name, parent table, filtered state, measure unit and
 * qualifier are read-only. Members go through RequestData and SendData with their meta descriptors
 * and backing fields, and the unique cell values come through EnsureManagedCollection as a
 * read-only collection. SetValue lets the base fill fields by index, and GetValue hands back only
 * the three writable members, converting two of them first. ClearFilter asks ProxyClient to run an
 * operation and does not touch any field itself.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
  #region Type: TableColumn
  /// <summary>
  /// Table column
  /// </summary>
  internal class TableColumn : ApiObject, ITableColumn
  {
    public TableColumn(
        Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta
      , Int32 objectId
      ) :
      base
      (
        apiObjectMeta
      , objectId
      )
    {
    }

    private String _filter;
    /// <summary>
    /// Filter
    /// </summary>
    public String Filter
    {
      get => RequestData<String>(Meta.TableColumn.Filter, ref _filter);
      set => SendData<String>(Meta.TableColumn.Filter, ref _filter, value);
    }

    private IPropertyValue _filterValue;
    /// <summary>
    /// Property value for filtration of column.
    /// </summary>
    public IPropertyValue FilterValue
    {
      get => RequestData<IPropertyValue>(Meta.TableColumn.FilterValue, ref _filterValue);
      // Setting the filter value sends the object through SendData; GetValue later returns it
      // through GetStrongApiEntity rather than as the raw field.
      set => SendData<IPropertyValue>(Meta.TableColumn.FilterValue, ref _filterValue, value);
    }

    private OrderType _orderType;
    public OrderType OrderType
    {
      get => RequestData<OrderType>(Meta.TableColumn.OrderType, ref _orderType);
      set => SendData<OrderType>(Meta.TableColumn.OrderType, ref _orderType, value);
    }

    private IContract _contract;
    /// <summary>
    /// Contract
    /// </summary>
    public IContract Contract
    {
      get => RequestData<IContract>(Meta.TableColumn.Contract, ref _contract);
    }

    private IPropertyDefinition _definition;
    /// <summary>
    /// Object which defines behavior rules of property value, which represented by current table column
    /// </summary>
    public IPropertyDefinition Definition
    {
      get => RequestData<IPropertyDefinition>(Meta.TableColumn.Definition, ref _definition);
    }

    private String _displayName;
    public String DisplayName
    {
      get => RequestData<String>(Meta.TableColumn.DisplayName, ref _displayName);
    }

    private ITable _table;
    /// <summary>
    /// Parent table
    /// </summary>
    public ITable Table
    {
      get => RequestData<ITable>(Meta.TableColumn.Table, ref _table);
    }

    private Welletec.Polynom.Api.Collections.ManagedApiCollection _uniqueCellValues;
    /// <summary>
    /// Unique cell values
    /// </summary>
    public IApiReadOnlyCollection<ITableCellValue> UniqueCellValues
    {
      // The field holds the untyped ManagedApiCollection, which EnsureManagedCollection receives
      // by ref, and the property exposes it typed as a read-only collection of ITableCellValue.
      // Its index is not handled in SetValue, so a value arriving for it there returns false.
      get => EnsureManagedCollection<ITableCellValue>(Meta.TableColumn.UniqueCellValues, ref _uniqueCellValues);
    }
    
    private Boolean _isFiltered;
    /// <summary>
    /// Фильтр для колонки установлн
    /// </summary>
    public Boolean IsFiltered
    {
      get => RequestData<Boolean>(Meta.TableColumn.IsFiltered, ref _isFiltered);
    }

    private IMeasureUnit _measureUnit;
    /// <summary>
    /// Единица измерения значения, отображаемого в ячейках данной колонки ("основная" единица измерения).
    /// </summary>
    public IMeasureUnit MeasureUnit
    {
      get => RequestData<IMeasureUnit>(Meta.TableColumn.MeasureUnit, ref _measureUnit);
    }

    private IPropertyQualifier _propertyQualifier;
    public IPropertyQualifier PropertyQualifier
    {
      get => RequestData<IPropertyQualifier>(Meta.TableColumn.PropertyQualifier, ref _propertyQualifier);
    }

    /// <summary>
    /// Clear filter for a column.
    /// </summary>
    public void ClearFilter()
    {
      // Only asks ProxyClient to execute the ClearFilter member for this object; _filter,
      // _filterValue and _isFiltered are not reset locally here.
      ProxyClient.Execute(this, Meta.TableColumn.ClearFilter);
    }

    /// <summary>
    /// Tries base indexes first, then each descriptor in declaration order, storing into the
    /// matching field; a value whose type does not fit the cast throws InvalidCastException.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
      if (base.SetValue(index, value))
        return true;
      if (Meta.TableColumn.Filter.Match(index))
      {
        _filter = (String)value;
        return true;
      }
      if (Meta.TableColumn.FilterValue.Match(index))
      {
        _filterValue = (IPropertyValue)value;
        return true;
      }
      if (Meta.TableColumn.OrderType.Match(index))
      {
        _orderType = (OrderType)value;
        return true;
      }
      if (Meta.TableColumn.Contract.Match(index))
      {
        _contract = (IContract)value;
        return true;
      }
      if (Meta.TableColumn.Definition.Match(index))
      {
        _definition = (IPropertyDefinition)value;
        return true;
      }
      if (Meta.TableColumn.DisplayName.Match(index))
      {
        _displayName = (String)value;
        return true;
      }
      if (Meta.TableColumn.Table.Match(index))
      {
        _table = (ITable)value;
        return true;
      }
      if (Meta.TableColumn.IsFiltered.Match(index))
      {
        _isFiltered = (Boolean)value;
        return true;
      }
      if (Meta.TableColumn.MeasureUnit.Match(index))
      {
        _measureUnit = (IMeasureUnit)value;
        return true;
      }
      if (Meta.TableColumn.PropertyQualifier.Match(index))
      {
        _propertyQualifier = (IPropertyQualifier)value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns only Filter, FilterValue and OrderType, the settable members. OrderType is converted
    /// to its Int32 value, FilterValue is passed through GetStrongApiEntity, and any other index
    /// the base does not claim returns false.
    /// </summary>
    protected override Boolean GetValue(Byte index, out Object value)
    {
      if (base.GetValue(index, out value))
        return true;
      if (Meta.TableColumn.Filter.Match(index))
      {
        value = _filter;
        return true;
      }
      if (Meta.TableColumn.FilterValue.Match(index))
      {
        value = GetStrongApiEntity(_filterValue);
        return true;
      }
      if (Meta.TableColumn.OrderType.Match(index))
      {
        value = (Int32)_orderType;
        return true;
      }
      return false;
    }
  }
  #endregion
}
