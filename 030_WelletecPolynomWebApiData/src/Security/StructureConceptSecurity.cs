using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.Security;

/// <summary>
/// Настройки безопасности для структурных понятий
/// </summary>
public class StructureConceptSecurity
{
    /// <summary>
    /// Права на структурные понятия
    /// </summary>
    public List<StructureConceptRight>? Rights { get; set; }

    /// <summary>
    /// Структурное понятие
    /// </summary>
    public Concept? Concept { get; set; }
}
