using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// The order of TableColumnDefinitions is the column order. Change it with
  /// MoveTableColumnDefinition and read it with GetTableColumnDefinitionPosition. Call
  /// CanRemoveTableColumnDefinition before RemoveTableColumnDefinition.
  /// </summary>
  public interface ITableSettingsBase : Subscriptions.IPublisher, Subscriptions.ISubscriptionMember, Common.Extensions.Model.IStoreable, Engine.Common.Interfaces.IIdentificable
  {
    /// <summary>
    /// Свойства, назначенные по умолчанию
    /// </summary>
    IModelCollection<IPropertyQualifier> DefaultPropertyQualifiers { get; }

    /// <summary>
    /// Возвращает перечень определений колонок таблиц
    /// </summary>
    IModelCollection<ITableColumnDefinition> TableColumnDefinitions { get; }

    /// <summary>
    /// Метод выполняет изменение положения колонки таблицы
    /// </summary>
    /// <param name="tableColumnDefinition">Определение колонки таблицы</param>
    /// <param name="newPosition">Новая позиция</param>
    void MoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition, int newPosition);

    /// <summary>
    /// Метод возвращает позиции колонки таблицы
    /// </summary>
    /// <param name="tableColumnDefinition">Колонка</param>
    /// <returns>Позиция</returns>
    int GetTableColumnDefinitionPosition(ITableColumnDefinition tableColumnDefinition);

    /// <summary>
    /// Метод добавляет определения колонки таблицы
    /// </summary>
    /// <returns>Созданное определение колонки</returns>
    /// <param name="propertyQualifier">Свойство, для которого создается колонка</param>
    ITableColumnDefinition AddTableColumnDefinition(IPropertyQualifier propertyQualifier);

    /// <summary>
    /// Метод проверяет возможность удаления колонки таблицы
    /// </summary>
    /// <param name="tableColumnDefinition">Колонка таблицы</param>
    /// <returns>Результат проверки</returns>
    bool CanRemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition);

    /// <summary>
    /// Метод выполняет удаление созданной колонки таблицы
    /// </summary>
    /// <param name="tableColumnDefinition">Определение для удаляемой колонки</param>
    void RemoveTableColumnDefinition(ITableColumnDefinition tableColumnDefinition);
  }
}
