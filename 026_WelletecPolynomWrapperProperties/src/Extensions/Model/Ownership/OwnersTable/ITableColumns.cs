using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// The columns can be looked up by property qualifier or by position. AddColumn returns true only
  /// when the column is new to the required set. The collection is cloneable.
  /// </summary>
  public interface ITableColumns : ICloneable
  {
    /// <summary>
    /// Возвращает список столбцов таблицы
    /// </summary>
    List<ITableColumn> Columns { get; }

    /// <summary>
    /// Коллекция PropertyQualifier
    /// </summary>
    IEnumerable<IPropertyQualifier> PropertyQualifiers { get; }

    /// <summary>
    /// Возвращает служебные данные таблицы
    /// </summary>
    ITableData TableData { get; }

    /// <summary>
    /// Возвращает колонку соответствующую PropertyQualifier
    /// </summary>
    /// <param name="propertyQualifier">PropertyQualifier</param>
    /// <returns>Колонка</returns>
    ITableColumn this[IPropertyQualifier propertyQualifier] { get; }

    /// <summary>
    /// Возвращает колонку по индексу
    /// </summary>
    /// <param name="index">Индекс колонки</param>
    /// <returns>Колонка таблицы</returns>
    ITableColumn this[int index] { get; }

    /// <summary>
    /// Добавление столбца на основе описания
    /// </summary>
    /// <param name="tableColumnDef">Описание столбца таблицы</param>
    /// <returns>Созданный столбец</returns>
    ITableColumn CreateColumn(TableColumnDef tableColumnDef);

    /// <summary>
    /// Добавляет колонку из описывающей структуры в список требуемых колонок
    /// </summary>
    /// <param name="tableColumnDef">Описывающая колонка</param>
    /// <param name="column">Добавляемая колонка</param>
    /// <returns>Новая ли колонка</returns>
    bool AddColumn(TableColumnDef tableColumnDef, ITableColumn column);

    /// <summary>
    /// Обновить/добавить колонки таблицы
    /// </summary>
    /// <param name="tableColumnDefs">Обновляемые колонки</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void UpdateColumns(IList<TableColumnDef> tableColumnDefs, TableEvent tableEvent);

    /// <summary>
    /// Очищает коллекцию колонок
    /// </summary>
    void Clear();
  }
}
