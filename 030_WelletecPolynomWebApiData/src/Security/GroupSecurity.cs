namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Настройки безопасности для группы
/// </summary>
public class GroupSecurity
{
    /// <summary>
    /// Защита структуры
    /// </summary>
    public List<GroupRight>? Rights { get; set; }

    /// <summary>
    /// Защита понятий
    /// </summary>
    public List<StructureConceptSecurity>? SecurityConcepts { get; set; }
}
