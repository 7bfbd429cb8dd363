/*
 * Declares evaluation settings: an optional formula, its appointed formula, and a switch for using
 * the property value.
 */
namespace Welletec.Polynom.Api;

public interface IEvaluationPropertyInfo : IApiObject
{
    IFormula? Formula { get; set; }
    IAppointedFormula AppointedFormula { get; }
    bool UsePropertyValue { get; set; }
}
