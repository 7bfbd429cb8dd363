namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Настройки прав группы на структуру
/// </summary>
public class GroupRight : StructureRight
{
    /// <summary>
    /// Получает или задает признак того, перегружены ли группой права,
    /// унаследованные ей от родительской структуры и контрактных классов
    /// </summary>
    public bool IsOverridden { get; set; }
}
