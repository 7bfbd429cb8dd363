using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// A row stands for exactly one property owner. Its cells are reached through the column indexer,
  /// and Refresh reloads them for the given event.
  /// </summary>
  public interface ITableRow : Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// Владелец, осуществляемый данной строкой
    /// </summary>
    IPropertyOwner Owner { get; }

    /// <summary>
    /// Массив ячеек данной строки таблицы
    /// </summary>
    ITableCell[] Cells { get; }

    /// <summary>
    /// Действительные для строки значения проперти с данным определением
    /// </summary>
    IDictionary<IPropertyQualifier, IAssignedPropValue> AssignedPropValues { get; set; }

    /// <summary>
    /// Клетка с данной колонкой
    /// </summary>
    /// <param name="tableColumn">Колонка</param>
    /// <returns>Ячейка</returns>
    ITableCell this[ITableColumn tableColumn] { get; }

    /// <summary>
    /// Метод обновляет данные строки
    /// </summary>
    /// <param name="tableEvent">Данные о событии, что инициировало обновление</param>
    void Refresh(TableEvent tableEvent);
  }
}
