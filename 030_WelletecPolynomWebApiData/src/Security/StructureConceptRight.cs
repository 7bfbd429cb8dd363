using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Security;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Настройки прав группы на структуру
/// </summary>
public class StructureConceptRight
{
    /// <summary>
    /// Группа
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
    /// Можно ли изменять Только чтение
    /// </summary>
    public bool CanChangeRead { get; set; }

    /// <summary>
    /// Можно ли изменять чтение/запись
    /// </summary>
    public bool CanChangeReadWrite { get; set; }

    /// <summary>
    /// Получает или задает признак того, перегружены ли группой права,
    /// унаследованные ей от родительской структуры и контрактных классов
    /// </summary>
    public bool IsOverridden { get; set; }

    /// <summary>
    /// Получает или задает признак того, перегружены ли группой права, унаследованные ей от роли
    /// «Администратор справочника»
    /// </summary>
    public bool IsOverriddenByReferenceAdministratorRight { get; set; }
}
