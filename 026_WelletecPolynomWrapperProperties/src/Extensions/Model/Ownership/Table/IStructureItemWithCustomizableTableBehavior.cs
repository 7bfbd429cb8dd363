using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using System.Collections.Generic;
using Subscriptions = Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// Интерфейс, описывающий возможности Структурных элементов по использованию таблиц
  /// </summary>
  public interface IStructureItemWithCustomizableTableBehavior
  {
    /// <summary>
    /// Метод инициализирует наследуемую таблицу
    /// Тут сложная логика, которая зависит от того, входит ли объект в какие-либо итераторы
    /// В объекте определяем, с чем ассоциирован объект и в созависимости от этого создаем наследуемую таблицу
    /// </summary>
    /// <returns>Таблица настроек</returns>
    IHierarchicalTableSettings DeriveHierarchicalTableSettings();

    /// <summary>
    /// Метод строит таблицу настроек на основе параметров объекта
    /// </summary>
    /// <returns>Настраиваемая таблица настроек</returns>
    ICustomTableSettings DeriveCustomTableSettings();

    /// <summary>
    /// Метод определяет, переопределены ли настройки для ТЕКУЩЕГО пользователя
    /// </summary>
    /// <returns>Результат проверки</returns>
    bool DeriveTableSettingsAreOverriddenForCurrentUser();

    /// <summary>
    /// Метод переопределящий флаг наследования настроек
    /// </summary>
    /// <param name="newValue">Новое значение флага</param>
    void ReverseDeriveTableSettingsAreOverriddenForCurrentUser(bool newValue);

    /// <summary>
    /// Метод возвращает колекцию на основе объектов
    /// </summary>
    /// <returns>Коллекция концептов</returns>
    List<IConceptPropertySource> GetAllDefaultConceptPropertySources();

    /// <summary>
    /// Добавляет подписку на изменение состояния таблицы настроек
    /// </summary>
    /// <returns>Результат подписки</returns>
    Subscriptions.IPublisher SubscribeTableSettingsAreOverriddenForCurrentUser();

    /// <summary>
    /// Метод генерирует хранимые настройки на основе вычисляемых
    /// </summary>
    /// <returns>Таблица настроек пользователя</returns>
    IUserTableSettings DeriveTableSettingsForCurrentUser();

    /// <summary>
    /// Метод назначает объект, за которым идет подписка на получение TableSettingsForCurrentUser
    /// </summary>
    /// <returns>Объект подписки</returns>
    Subscriptions.IPublisher SubscribeTableSettingsForCurrentUser();

    /// <summary>
    /// Метод выполняет назначение глобальных свойств для колонок таблицы
    /// </summary>
    /// <param name="oldSettings">Старые настройки</param>
    /// <param name="newTableSettings">Новые настройки</param>
    void CopyTableColumnDefinitions(ITableSettingsBase oldSettings, ITableSettingsBase newTableSettings);

    /// <summary>
    /// Переключатель наличия настроек индивидуально для каталога (выбранного администратором)
    /// </summary>
    bool CatalogTableSettingsAreOverridedForCurrentUser { get; set; }

    /// <summary>
    /// Добавляет к определениям колонок объект - настройки таблицы для указанного пользователя
    /// </summary>
    /// <param name="user">Объект пользователя, для которого выполняется настройка таблицы</param>
    /// <returns>Определения колонок таблицы</returns>
    IUserTableSettings CatalogEnsureRoleUser(Wrapper.Security.Extensions.Model.IUser user);
  }
}
