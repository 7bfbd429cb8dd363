namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// EnsureCell creates the cell for a row and column pair on demand. The indexer only looks a cell
  /// up.
  /// </summary>
  public interface ITableCells
  {
    /// <summary>
    /// Ячейка таблицы
    /// </summary>
    /// <param name="row">Строка</param>
    /// <param name="column">Колонка</param>
    /// <returns>Ячейка</returns>
    ITableCell this[ITableRow row, ITableColumn column] { get; }

    /// <summary>
    /// Метод создает ячейку по указанным параметрам
    /// </summary>
    /// <param name="row">Строка</param>
    /// <param name="column">Колонка</param>
    /// <returns>Сформированная ячейка</returns>
    ITableCell EnsureCell(ITableRow row, ITableColumn column);
  }
}
