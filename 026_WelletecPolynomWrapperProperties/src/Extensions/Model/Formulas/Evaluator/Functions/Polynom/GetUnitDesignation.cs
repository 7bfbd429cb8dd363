/*
 * Formula function with two arguments that resolves a measurement unit through GetMeasureUnit on
 * the externally assigned Registry property and returns the unit's Designation; when no unit is
 * found or its designation is null, the returned unitName is used instead.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;

internal sealed class GetUnitDesignation : IEvaluatorWithRegistry
{
    private readonly PropertiesModelRegistry _registry;
    public GetUnitDesignation(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public IPropertiesModelRegistry Registry { get; set; }

    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 2, _registry);

        var (unit, unitName) = EvaluatorExtensions.GetMeasureUnit(Registry, args.Parameters[0], args.Parameters[1]);

        args.Result = unit?.Designation ?? unitName;
    }
}
