/*
 * Represents a table cell as a read-only proxy that exposes its value and its column, each loaded
 * through RequestData into a backing field. SetValue lets the base class fill both fields by
 * index. There is no GetValue override, so neither member is handed back through that hook.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
  #region Type: TableCell
  /// <summary>
  /// Table cell
  /// </summary>
  internal class TableCell : ApiObject, ITableCell
  {
    public TableCell(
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

    private IPropertyValue _propertyValue;
    /// <summary>
    /// Значение
    /// </summary>
    public IPropertyValue PropertyValue
    {
      get => RequestData<IPropertyValue>(Meta.TableCell.PropertyValue, ref _propertyValue);
    }

    private ITableColumn _column;
    /// <summary>
    /// Table column
    /// </summary>
    public ITableColumn Column
    {
      get => RequestData<ITableColumn>(Meta.TableCell.Column, ref _column);
    }

    /// <summary>
    /// Base indexes are tried first; a value of the wrong type throws InvalidCastException, while
    /// null is accepted for both interface-typed members.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
      if (base.SetValue(index, value))
        return true;
      if (Meta.TableCell.PropertyValue.Match(index))
      {
        _propertyValue = (IPropertyValue)value;
        return true;
      }
      if (Meta.TableCell.Column.Match(index))
      {
        _column = (ITableColumn)value;
        return true;
      }
      return false;
    }
  }
  #endregion
}
