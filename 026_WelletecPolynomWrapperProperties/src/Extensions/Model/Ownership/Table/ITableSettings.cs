using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// EnsureRolePropertyQualifier creates the definition for a qualifier when it is missing.
  /// GetRolePropertyQualifier only looks it up, and RemoveRolePropertyQualifier reports whether it
  /// removed one.
  /// </summary>
  public interface ITableSettings : ITableSettingsBase, IModelObject
  {
    /// <summary>
    /// Data cluster of table settings
    /// </summary>
    ITableSettingsData Data { get; }

    /// <summary>
    /// Коллекция свойств
    /// </summary>
    IModelCollection<IPropertyQualifier> PropertyQualifier { get; }

    /// <summary>
    /// Возвращает перечень определений колонок таблицы
    /// </summary>
    IModelCollection<ITableColumnDefinition> TableColumnDefinitionData { get; }

    /// <summary>
    /// Метод выполняет добавление определений колонок таблицы для указанного свойства
    /// </summary>
    /// <param name="obj">Идентификатор свойства</param>
    /// <returns>Определения колонки таблицы</returns>
    ITableColumnDefinition EnsureRolePropertyQualifier(IPropertyQualifier obj);

    /// <summary>
    /// Метод должен возвращать определения колонки на основании PropertyQualifier
    /// </summary>
    /// <param name="obj">Уточнение свойства</param>
    /// <returns>Определения колонки таблицы</returns>
    ITableColumnDefinition GetRolePropertyQualifier(IPropertyQualifier obj);

    /// <summary>
    /// Метод выполняет удаление определения колонки для указанного свойства
    /// </summary>
    /// <param name="obj">Идентификатор свойства</param>
    /// <returns>Результат удаления</returns>
    bool RemoveRolePropertyQualifier(IPropertyQualifier obj);

    /// <summary>
    /// Метод, который обновляет компоненты UI после изменения настроек наследуемой таблицы
    /// </summary>
    void OnTableSettingsChanged();
  }
}
