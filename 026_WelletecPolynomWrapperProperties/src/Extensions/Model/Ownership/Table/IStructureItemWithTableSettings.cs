using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// A structure item holds the inherited settings, its own custom settings, and separate settings
  /// for each user in UserTableSettingsData. EnsureRoleUser creates a user's entry when it is
  /// missing, GetRoleUser only looks it up, and RemoveRoleUser returns whether anything was
  /// removed. OnTableSettingsChanged refreshes the parent items only when forceRecursive is true,
  /// which is not the default.
  /// </summary>
  public interface IStructureItemWithTableSettings : Common.Extensions.Model.IModelObject
  {
    /// <summary>
    /// Объект данных
    /// </summary>
    IStructureItemWithTableSettingsData Data { get; }

    /// <summary>
    /// Показывает, что настройки таблицы переопределены для текущего пользователя
    /// </summary>
    bool TableSettingsAreOverriddenForCurrentUser { get; set; }

    /// <summary>
    /// Таблица настроек объекта
    /// </summary>
    ICustomTableSettings CustomTableSettings { get; }

    /// <summary>
    /// Таблица настроек, которая наследуется снизу
    /// </summary>
    IHierarchicalTableSettings TableSettings { get; }

    /// <summary>
    /// Родительский объект
    /// </summary>
    IStructureItemWithTableSettings ParentStructureItemWithTableSettings { get; }

    /// <summary>
    /// Хранимые наследуемые настройки таблицы структурного элемента
    /// </summary>
    IInheritableTableSettings TableSettingsStorable { get; set; }

    /// <summary>
    /// Пользователи, имеющие собственные настройки таблицы
    /// </summary>
    Common.Extensions.Model.IModelCollection<Wrapper.Security.Extensions.Model.IUser> UsersWithOwnTableSettings { get; }

    /// <summary>
    /// Таблица настроек для текущего пользователя
    /// </summary>
    IUserTableSettings TableSettingsForCurrentUser { get; }

    /// <summary>
    /// Ссылки на коллекцию настроек для пользователей
    /// </summary>
    Common.Extensions.Model.IModelCollection<IUserTableSettings> UserTableSettingsData { get; }

    /// <summary>
    /// Добавляет к определениям колонок объект - настройки таблицы для указанного пользователя
    /// </summary>
    /// <param name="obj">Объект пользователя, для которого выполняется настройка таблицы</param>
    /// <returns>Определения колонок таблицы</returns>
    IUserTableSettings EnsureRoleUser(Wrapper.Security.Extensions.Model.IUser obj);

    /// <summary>
    /// Возвращает настройки таблицы для указанного пользователя
    /// </summary>
    /// <param name="obj">Объект пользователя</param>
    /// <returns>Определения колонок таблицы</returns>
    IUserTableSettings GetRoleUser(Wrapper.Security.Extensions.Model.IUser obj);

    /// <summary>
    /// Метод выполняет удаление настроек таблицы для указанного пользователя
    /// </summary>
    /// <returns>Результат удаления</returns>
    /// <param name="obj">Объект пользователя</param>
    bool RemoveRoleUser(Wrapper.Security.Extensions.Model.IUser obj);

    /// <summary>
    /// Метод возвращает коллекцию из наследуемой таблицы и таблиц настроек пользователей
    /// </summary>
    /// <returns>Список ConceptPropertySource</returns>
    IList<Concepts.Customizing.IConceptPropertySource> GetAllDefaultConceptPropertySources();

    /// <summary>
    /// Метод, который обновляет компоненты UI после изменения настроек наследуемой таблицы
    /// </summary>
    /// <param name="forceRecursive">Форсированное обновление для родительских структурных элементов</param>
    void OnTableSettingsChanged(bool forceRecursive = false);
  }
}
