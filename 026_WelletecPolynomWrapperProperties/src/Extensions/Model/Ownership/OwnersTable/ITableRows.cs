using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// InnerTableRows is keyed by owner, so the table holds at most one row per owner. VisibleRows is
  /// the part of Rows left after filtering. Filter takes the rows visible before the change so it
  /// can report what changed. AddTableRow may be called without an event, because tableEvent
  /// defaults to null.
  /// </summary>
  public interface ITableRows : ICloneable
  {
    /// <summary>
    /// Возвращает служебные данные таблицы
    /// </summary>
    ITableData TableData { get; }

    /// <summary>
    /// Возвращает список строк таблицы
    /// </summary>
    List<ITableRow> Rows { get; }

    /// <summary>
    /// Список видимых строк
    /// </summary>
    IList<ITableRow> VisibleRows { get; }

    /// <summary>
    /// Возвращает внутреннюю коллекцию строк
    /// </summary>
    /// <value>
    /// The inner table rows.
    /// </value>
    Dictionary<IPropertyOwner, ITableRow> InnerTableRows { get; }

    /// <summary>
    /// Индексатор ключом которого является обьект из табличной строки
    /// </summary>
    /// <param name="owner">Владелец</param>
    /// <returns>Строка</returns>
    ITableRow this[IPropertyOwner owner] { get; }

    /// <summary>
    /// Метод добавляет новую строку в таблицу
    /// </summary>
    /// <param name="owner">Владелец, что соответствует строке</param>
    /// <param name="rowAssignedPropValues">Актуальные для строки значения</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    /// <returns>Сформированная строка</returns>
    ITableRow AddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues, TableEvent tableEvent = null);

    /// <summary>
    /// Метод управляет сортировкой строк
    /// </summary>
    /// <param name="sortedColumns">Отсортированные колонки</param>
    /// <param name="tableEvent">Событие, которое вызвало сортировку</param>
    void Sort(ITableColumn[] sortedColumns, TableEvent tableEvent);

    /// <summary>
    /// Метод управляет фильтрацией строк
    /// </summary>
    /// <param name="oldVisibleRows">Отображаемые строки ДО фильтрации</param>
    /// <param name="filteredColumns">Отфильтрованые колонки</param>
    /// <param name="sortedColumns">Отсортированные колонки</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void Filter(ISet<ITableRow> oldVisibleRows, ITableColumn[] filteredColumns, ITableColumn[] sortedColumns, TableEvent tableEvent);

    /// <summary>
    /// Метод обновляет фильтру
    /// </summary>
    /// <param name="column">Колонка</param>
    /// <returns>Уникальные (по возможности) значения свойств</returns>
    HashSet<ITableCellValue> GetUniqueProperties(ITableColumn column);

    /// <summary>
    /// Метод выполняет обновление объектов таблицы
    /// </summary>
    /// <param name="changedOwners">Объекты, для которых выполняется отображение</param>
    /// <param name="sortedColumns">Отсортированные колонки</param>
    /// <param name="filteredColumns">Отфильтрованные колонки</param>
    /// <param name="allowedOwners">Объекты, разрешенные для отображения</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    /// <param name="rowsConcretePropValues">Информация о значениях конкретных для строк таблицы свойств</param>
    void UpdateRows(ISet<IPropertyOwner> changedOwners, ITableColumn[] sortedColumns, ITableColumn[] filteredColumns, ISet<IPropertyOwner> allowedOwners, TableEvent tableEvent, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> rowsConcretePropValues);

    /// <summary>
    /// Очищает таблицу
    /// </summary>
    void Clear();

    /// <summary>
    /// Метод выполняет транформацию строк
    /// </summary>
    /// <param name="removedColumns">Удаляемые колонки таблицы</param>
    /// <param name="assignedPropValues">Присвоенные значения</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void TransformRows(IList<ITableColumn> removedColumns, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> assignedPropValues, TableEvent tableEvent);
  }
}
