using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
  /// <summary>
  /// The table is at once a subscriber, a publisher and a subscription member, so it both receives
  /// change events from its sources and republishes them. Its data is persisted through IStoreable.
  /// </summary>
  public interface ITable : Subscriptions.ISubscriber, Subscriptions.ISubscriptionMember, Subscriptions.IPublisher, Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// This supplies the column definitions and the default property qualifiers that the table
    /// builds its columns from.
    /// </summary>
    IOwnersTableColumnSource ColumnSource { get; }

    /// <summary>
    /// This supplies the owner set and the predefined concepts that the table builds its rows from.
    /// </summary>
    IOwnersTableRowSource RowSource { get; }

    /// <summary>
    /// Ограничивающий контур
    /// </summary>
    /// <remarks>По умолчанию – вся библиотека</remarks>
    IPropertyOwnerScope ConstraintScope { get; set; }

    /// <summary>
    /// Registry
    /// </summary>
    IPropertiesModelRegistry Registry { get; }

    /// <summary>
    /// Объект защиты
    /// </summary>
    Common.Extensions.Model.ICheckProtectionCallback CheckProtectionCallback { get; }

    /// <summary>
    /// Возвращает коллекцию столбцов таблицы
    /// </summary>
    ITableColumns TableColumns { get; }

    /// <summary>
    /// Возвращает список столбцов таблицы
    /// </summary>
    List<ITableColumn> Columns { get; }

    /// <summary>
    /// Возвращает коллекцию строк таблицы
    /// </summary>
    ITableRows TableRows { get; }

    /// <summary>
    /// Возвращает список строк таблицы
    /// </summary>
    List<ITableRow> Rows { get; }

    /// <summary>
    /// Список видимых строк
    /// </summary>
    IList<ITableRow> VisibleRows { get; }

    /// <summary>
    /// Возвращает количество строк в таблице
    /// </summary>
    int RowsCount { get; }

    /// <summary>
    /// PropertyQualifier, использующиеся по умолчанию при добавлении в таблицу нового объекта
    /// </summary>
    Common.Extensions.Model.IModelCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiers { get; }

    /// <summary>
    /// Свойство указывает, была ли таблица инициализирована
    /// </summary>
    bool Initialized { get; set; }

    /// <summary>
    /// Понятие, для которого получаем все его конкретные объекты
    /// </summary>
    Concepts.IConcept DenominationAndDescriptionConcept { get; }

    /// <summary>
    /// Определение свойства, содержащего наименование и описание
    /// </summary>
    PropertyDefinitions.IPropertyDefinition DenominationPropertyDefinition { get; }

    /// <summary>
    /// Понятия, определяющие типы объектов для отображения объектов на форме
    /// </summary>
    IList<Concepts.IConcept> PredefinedConcepts { get; }

    /// <summary>
    /// Проверяет, что владелец подходит под фильтрацию
    /// </summary>
    /// <param name="owner">Объект владелец</param>
    /// <param name="scopeTemporaryCacheInformation">Кэш</param>
    /// <returns>Результат проверки</returns>
    bool IsAllowedOwner(IPropertyOwner owner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

    /// <summary>
    /// Метод добавляет новую строку в таблицу
    /// </summary>
    /// <param name="owner">Владелец, что соответствует строке</param>
    /// <param name="rowAssignedPropValues">Актуальные для строки значения</param>
    /// <param name="scopeTemporaryCacheInformation">Кэш</param>
    /// <returns>Сформированная строка</returns>
    ITableRow AddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

    /// <summary>
    /// Метод выполняет сортировку
    /// </summary>
    void ApplySort();

    /// <summary>
    /// Метод выполняет фильтрацию
    /// </summary>
    void ApplyFilters();

    /// <summary>
    /// Метод инициализирует колонки
    /// </summary>
    void InitializeColumns();

    /// <summary>
    /// Метод обновляет данные в таблице
    /// Перезагружает все объекты
    /// </summary>
    void Refresh();

    /// <summary>
    /// Метод сбрасывает все данные таблицы
    /// </summary>
    void Reset();

    /// <summary>
    /// Работа со списком владельцев строк
    /// </summary>
    /// <param name="assignedPropValueDatas">Новый список</param>
    void Subscribe(List<Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>> assignedPropValueDatas);

    /// <summary>
    /// Метод отписки
    /// </summary>
    void UnSubscribe();

    /// <summary>
    /// Обработка события, полученного от подписки
    /// </summary>
    /// <param name="publisher">Издатель</param>
    /// <param name="subscriber">Подписчик</param>
    /// <param name="info">Информация о подписке</param>
    /// <param name="anEvent">Событие, произошедшее в подписке</param>
    void OnEventProcessing(Subscriptions.IPublisher publisher, Subscriptions.ISubscriber subscriber, Subscriptions.SubscriptionInfo info, Subscriptions.Event anEvent);

    /// <summary>
    /// Обработка события изменения свойств
    /// </summary>
    /// <param name="publisher">Издатель</param>
    /// <param name="subscriber">Подписчик</param>
    /// <param name="info">Информация о подписке</param>
    /// <param name="anEvent">Событие, произошедшее в подписке</param>
    void OnPropertiesEventProcessing(Subscriptions.IPublisher publisher, Subscriptions.ISubscriber subscriber, Subscriptions.SubscriptionInfo info, Subscriptions.Event anEvent);
  }
}
