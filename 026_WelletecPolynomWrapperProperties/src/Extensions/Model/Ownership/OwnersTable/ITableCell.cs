using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// A cell is addressed by one row and one column of the same table. It keeps the property value
  /// and the measure unit it is shown in.
  /// </summary>
  public interface ITableCell : Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// Таблица
    /// </summary>
    ITable Table { get; }

    /// <summary>
    /// Строка
    /// </summary>
    ITableRow Row { get; }

    /// <summary>
    /// Колонка
    /// </summary>
    ITableColumn Column { get; }

    /// <summary>
    /// Ячеечное значение табличного свойства
    /// </summary>
    IPropertyValue PropertyValue { get; }

    /// <summary>
    /// Единица измерений в таблице
    /// </summary>
    IMeasureUnit MeasureUnit { get; }

    /// <summary>
    /// Ячеечное значение
    /// </summary>
    ITableCellValue CellValue { get; }

    /// <summary>
    /// Метод устанавливает значение проперти на ячейку
    /// </summary>
    /// <returns>Результат операции</returns>
    /// <param name="propertyValue">Значение проперти</param>
    /// <param name="measureUnit">Единица измерения</param>
    /// <param name="tableEvent">Событие</param>
    bool SetPropValue(IPropertyValue propertyValue, IMeasureUnit measureUnit, TableEvent tableEvent);
  }
}
