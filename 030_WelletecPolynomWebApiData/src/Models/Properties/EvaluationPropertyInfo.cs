using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IEvaluationPropertyInfo"/>
public class EvaluationPropertyInfo : IEvaluationPropertyInfo
{
    /// <inheritdoc cref="IEvaluationPropertyInfo.Formula"/>
    public IFormula? Formula { get; set; }

    /// <inheritdoc cref="IEvaluationPropertyInfo.AppointedFormula"/>
    public IAppointedFormula? AppointedFormula { get; set; }

    /// <inheritdoc cref="IEvaluationPropertyInfo.UsePropertyValue"/>
    public bool UsePropertyValue { get; set; }
}
