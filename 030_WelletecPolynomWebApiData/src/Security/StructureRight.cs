namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Настройки прав группы на структуру
/// </summary>
public class StructureRight
{
    /// <summary>
    /// Роль
    /// </summary>
    public Role? Subject { get; set; }

    /// <summary>
    /// Только чтение
    /// </summary>
    public bool Read { get; set; }

    /// <summary>
    /// Чтение/запись
    /// </summary>
    public bool ReadWrite { get; set; }

    /// <summary>
    /// Создание/удаление
    /// </summary>
    public bool CreatingDeleting { get; set; }

    /// <summary>
    /// Получает или задает признак того, что группой можно изменить право Только чтение
    /// </summary>
    public bool CanChangeRead { get; set; }

    /// <summary>
    /// Получает или задает признак того, что группой можно изменить право Чтение/запись
    /// </summary>
    public bool CanChangeReadWrite { get; set; }

    /// <summary>
    /// Получает или задает признак того, что группой можно изменить право Создание/удаление
    /// </summary>
    public bool CanChangeCreatingDeleting { get; set; }

    /// <summary>
    /// Получает или задает признак того, перегружены ли группой права, унаследованные ей от роли
    /// «Администратор справочника»
    /// </summary>
    public bool IsOverriddenByReferenceAdministratorRight { get; set; }
}
