using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// This is the shared state of one table's columns, rows and cells. Sort and filter work on the
  /// columns listed in SortedColumns and FilteredColumns. Each operation takes the TableEvent that
  /// caused it, so listeners can tell why the table changed. Unlike ITable.AddTableRow, AddTableRow
  /// here takes no scope cache.
  /// </summary>
  public interface ITableData
  {
    /// <summary>
    /// Таблица
    /// </summary>
    ITable Table { get; }

    /// <summary>
    /// Объект защиты
    /// </summary>
    ICheckProtectionCallback CheckProtectionCallback { get; }

    /// <summary>
    /// Возвращает служебные данные колонок таблицы
    /// </summary>
    ITableColumns Columns { get; }

    /// <summary>
    /// Возвращает служебные данные строк таблицы
    /// </summary>
    ITableRows Rows { get; }

    /// <summary>
    /// Колонки с установленной сортировкой
    /// </summary>
    ITableColumn[] SortedColumns { get; }

    /// <summary>
    /// Колонки с установленным фильтром
    /// </summary>
    ITableColumn[] FilteredColumns { get; }

    /// <summary>
    /// Ячейки
    /// </summary>
    ITableCells Cells { get; }

    /// <summary>
    /// Ограничивающий контур
    /// </summary>
    /// <remarks>По умолчанию - вся библиотека</remarks>
    IPropertyOwnerScope ConstraintSet { get; }

    /// <summary>
    /// Метод добавляет новую строку в таблицу
    /// </summary>
    /// <param name="owner">Владелец, что соответствует строке</param>
    /// <param name="rowAssignedPropValues">Актуальные для строки значения</param>
    /// <returns>Сформированная строка</returns>
    ITableRow AddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues);

    /// <summary>
    /// Метод выполняет сортировку
    /// </summary>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void ApplySort(TableEvent tableEvent);

    /// <summary>
    /// Метод выполняет фильтрацию
    /// </summary>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void ApplyFilters(TableEvent tableEvent);

    /// <summary>
    /// Метод выполняет обновление объектов таблицы
    /// </summary>
    /// <param name="changedOwners">Объекты, для которых выполняется отображение</param>
    /// <param name="allowedOwners">Объекты, разрешенные для отображения</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    /// <param name="rowsConcretePropValues">Информация о значениях конкретных для строк таблицы свойств</param>
    void UpdateRows(ISet<IPropertyOwner> changedOwners, ISet<IPropertyOwner> allowedOwners, TableEvent tableEvent, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> rowsConcretePropValues);

    /// <summary>
    /// Метод выполняет обновление колонок таблицы
    /// </summary>
    /// <param name="tableColumnDefs">Обновленные колонки</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void UpdateColumns(IList<TableColumnDef> tableColumnDefs, TableEvent tableEvent);

    /// <summary>
    /// Метод выполняет транформацию строк
    /// </summary>
    /// <param name="removedColumns">Удаляемые колонки таблицы</param>
    /// <param name="assignedPropValues">Присвоенные значения</param>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void TransformRows(IList<ITableColumn> removedColumns, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> assignedPropValues, TableEvent tableEvent);
  }
}
