/*
 * Formula function with two arguments that resolves a measurement unit through GetMeasureUnit on
 * the Registry property, which must be assigned before use, and returns the unit's CodeOkei,
 * falling back to the returned unitName when unit or that code is null.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetUnitCodeOkei : IEvaluatorWithRegistry
{
    private readonly PropertiesModelRegistry _registry;
    public GetUnitCodeOkei(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public IPropertiesModelRegistry Registry { get; set; }

    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 2, _registry);

        var (unit, unitName) = EvaluatorExtensions.GetMeasureUnit(Registry, args.Parameters[0], args.Parameters[1]);

        args.Result = unit?.CodeOkei ?? unitName;
    }
}
