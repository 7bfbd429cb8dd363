using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using System.Collections.Generic;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// A column is a publisher, so objects that depend on its sort order, filter or unit can
  /// subscribe to its changes. Its contract and link end apply only when it is a source column.
  /// </summary>
  public interface ITableColumn : Subscriptions.IPublisher, Subscriptions.ISubscriptionMember, Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// Возвращает контракт связей для данной колонки таблицы (если колонка – исходная)
    /// </summary>
    IContract Contract { get; }

    /// <summary>
    /// Возвращает определения значений, которые данная колонка таблицы представляет
    /// </summary>
    IPropertyDefinition Definition { get; }

    /// <summary>
    /// Возвращает PropertyQualifier, который соответствует данной колонке таблицы
    /// </summary>
    IPropertyQualifier PropertyQualifier { get; }

    /// <summary>
    /// Имя Колонки
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Отображаемое имя колонки
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Устанавливает концевую точку контракта связи, если такая существует
    /// </summary>
    ILinkDefinitionEnd LinkDefinitionEnd { get; }

    /// <summary>
    /// Индекс отображения в таблице
    /// </summary>
    int ColumnIndex { get; set; }

    /// <summary>
    /// Порядок сортировки
    /// </summary>
    OrderType OrderType { get; set; }

    /// <summary>
    /// Значение фильтра
    /// </summary>
    ITableCellValue FilterCellValue { get; set; }

    /// <summary>
    /// Полностью отменяет фильтр для значения ячейки в колонке
    /// </summary>
    void ClearFilter();

    /// <summary>
    /// Возвращает список уникальных значений колонки
    /// </summary>
    List<ITableCellValue> UniqueCellValues { get; }

    /// <summary>
    /// Возвращает служебные данные ТЕКУЩЕЙ колонки
    /// </summary>
    ITableData TableData { get; }

    /// <summary>
    /// Таблица
    /// </summary>
    ITable Table { get; }

    /// <summary>
    /// Данное свойство указывает, что по значению столбца можно выполнить сортировку
    /// </summary>
    bool IsComparable { get; }

    /// <summary>
    /// Данное свойство указывает, что в колонки имеются уникальные значения свойства
    /// </summary>
    bool HasUniqueProperties { get; }

    /// <summary>
    /// Возвращает коллекцию столбцов таблицы
    /// </summary>
    ITableColumns TableColumns { get; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    IMeasureUnit MeasureUnit { get; set; }

    /// <summary>
    /// Показывает наличие прав на просмотр колонки
    /// </summary>
    bool ReadAccess { get; }

    /// <summary>
    /// Свойство, показывающее что колонка еще действительна
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Показывает, что данная колонка используется для фильтрации
    /// </summary>
    bool IsFiltered { get; }

    /// <summary>
    /// Метод обновляет дочерние объекты
    /// </summary>
    /// <param name="tableEvent">Событие, которое вызвало обновление</param>
    void UpdateUniqueProperties(TableUniqueValuesEvent tableEvent);
  }
}
