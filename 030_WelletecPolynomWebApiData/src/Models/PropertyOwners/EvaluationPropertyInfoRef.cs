namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <summary>
/// Описывает вычислимое свойство
/// </summary>
public class EvaluationPropertyInfoRef : IdentifiableObject, IEvaluationPropertyInfoRef
{
    /// <inheritdoc/>
    public EvaluationMode EvaluationMode { get; set; }

    /// <inheritdoc/>
    public INamedObject? Formula { get; set; }

    /// <inheritdoc/>
    public INamedObject? AppointedFormula { get; set; }

    /// <inheritdoc/>
    public bool UsePropertyValue { get; set; }

    /// <inheritdoc/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    /// <inheritdoc/>
    public string EvaluationErrorMessage { get; set; } = string.Empty;
}
