using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// The unique values are recomputed through UpdateUniqueValues in response to a
  /// TableUniqueValuesEvent.
  /// </summary>
  public interface ITableUniqueColumnValues
  {
    /// <summary>
    /// Список возможных уникальных значений для колонки
    /// </summary>
    List<ITableCellValue> UniqueCellValues { get; }

    /// <summary>
    /// Метод выполняет обновление уникальных значений для колонки
    /// </summary>
    /// <param name="valuesEvent">Событие</param>
    void UpdateUniqueValues(TableUniqueValuesEvent valuesEvent);
  }
}
