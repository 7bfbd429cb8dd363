/*
 * Represents a column definition as a proxy whose Id and PropertyQualifier are read-only, while
 * MeasureUnit and Width can be changed through SendData. Id is addressed through the shared
 * IntfAbleToHaveId descriptor qualified by the TableColumnDefinition meta, both in its getter and
 * when SetValue matches indexes. GetValue returns only MeasureUnit, passed through
 * GetStrongApiEntity, and Width.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
  #region Type: TableColumnDefinition
  /// <summary>
  /// Column definition
  /// </summary>
  internal class TableColumnDefinition : ApiObject, ITableColumnDefinition
  {
    public TableColumnDefinition(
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

    private System.Guid _id;
    public System.Guid Id
    {
      // Unlike the other members, Id is read with the type meta passed as an extra first argument
      // alongside the interface-level Id descriptor.
      get => RequestData<System.Guid>(Meta.TableColumnDefinition, Meta.IntfAbleToHaveId.Id, ref _id);
    }

    private IPropertyQualifier _propertyQualifier;
    public IPropertyQualifier PropertyQualifier
    {
      get => RequestData<IPropertyQualifier>(Meta.TableColumnDefinition.PropertyQualifier, ref _propertyQualifier);
    }

    private IMeasureUnit _measureUnit;
    public IMeasureUnit MeasureUnit
    {
      get => RequestData<IMeasureUnit>(Meta.TableColumnDefinition.MeasureUnit, ref _measureUnit);
      set => SendData<IMeasureUnit>(Meta.TableColumnDefinition.MeasureUnit, ref _measureUnit, value);
    }

    private Int32 _width;
    public Int32 Width
    {
      get => RequestData<Int32>(Meta.TableColumnDefinition.Width, ref _width);
      set => SendData<Int32>(Meta.TableColumnDefinition.Width, ref _width, value);
    }

    /// <summary>
    /// The Id match uses the two-argument Match with the type meta, in the same way as the getter.
    /// Width is unboxed as Int32, and a value of another type throws InvalidCastException.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
      if (base.SetValue(index, value))
        return true;
      if (Meta.IntfAbleToHaveId.Id.Match(Meta.TableColumnDefinition, index))
      {
        _id = (System.Guid)value;
        return true;
      }
      if (Meta.TableColumnDefinition.PropertyQualifier.Match(index))
      {
        _propertyQualifier = (IPropertyQualifier)value;
        return true;
      }
      if (Meta.TableColumnDefinition.MeasureUnit.Match(index))
      {
        _measureUnit = (IMeasureUnit)value;
        return true;
      }
      if (Meta.TableColumnDefinition.Width.Match(index))
      {
        _width = (Int32)value;
        return true;
      }
      return false;
    }

    protected override Boolean GetValue(Byte index, out Object value)
    {
      if (base.GetValue(index, out value))
        return true;
      if (Meta.TableColumnDefinition.MeasureUnit.Match(index))
      {
        value = GetStrongApiEntity(_measureUnit);
        return true;
      }
      if (Meta.TableColumnDefinition.Width.Match(index))
      {
        value = _width;
        return true;
      }
      return false;
    }
  }
  #endregion
}
