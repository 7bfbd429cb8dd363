/*
 * Groups a cell's property value with its property definition and measure unit, and is storeable
 * and identifiable.
 */
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// ITableColumn uses this type both for its filter value and for its list of unique column
  /// values.
  /// </summary>
  public interface ITableCellValue : Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// Значение свойства
    /// </summary>
    IPropertyValue PropertyValue { get; }

    /// <summary>
    /// Определение свойства
    /// </summary>
    IPropertyDefinition PropertyDefinition { get; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    IMeasureUnit MeasureUnit { get; }
  }
}
