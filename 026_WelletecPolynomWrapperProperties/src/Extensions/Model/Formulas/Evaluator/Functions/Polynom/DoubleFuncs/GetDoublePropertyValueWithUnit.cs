/*
 * Formula function that takes an owner, a property code, a fallback value and a unit code, and
 * yields a double tagged with a measurement unit. For an owner whose double property has a value,
 * it runs the nested GetPropertyValue and GetPropertyUnit formulas. It then rebuilds the returned
 * DoubleFormulaValue around the unit found in the registry. Otherwise the third argument is used,
 * wrapped as a simple double when it is numeric and a unit code is given.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs;

internal sealed class GetDoublePropertyValueWithUnit : IEvaluatorWithOwnerFormula
{
    private readonly PropertiesModelRegistry _registry;
    /// <summary>
    /// Assigned from outside after construction; it must be set before Evaluate reaches the double
    /// branch, which builds nested expressions through it.
    /// </summary>
    public FormulaEvaluator FormulaEvaluator { get; set; }
    public GetDoublePropertyValueWithUnit(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        args.CheckFunctionParametersCount(name, 4, _registry);

        var owner = args.Parameters[0].Evaluate() as IPropertyOwner;

        var propDefCode = args.Parameters[1].Evaluate() as string;

        var propValueObj = args.Parameters[2].Evaluate();

        var unitCode = args.Parameters[3].Evaluate() as string;

        // An owner argument that is null or not an IPropertyOwner leaves prop null and sends
        // control to the fallback branch.
        var prop = owner?.GetOwnerProperties(true).GetProperty(propDefCode, null);

        if (prop?.Value is not null)
        {
            if (prop.IsDouble)
            {
                var res = FormulaEvaluator.CreateExpression($@"GetPropertyValue([this], '{propDefCode}', '{propValueObj}')").Evaluate();

                var unitObj = FormulaEvaluator.CreateExpression($@"GetPropertyUnit([this], '{propDefCode}', '{unitCode}')").Evaluate();

                var unit = _registry.MeasurementsModelRegistry.GetMeasureUnitByCode(unitObj as string);

                if (unit is not null && res is DoubleFormulaValue val)
                {
                    // Keeps the nested result's format, value, limits and tolerances, and swaps in
                    // only the resolved unit's type and object ids.
                    args.Result = new DoubleFormulaValue(
                        val.PropValueDoubleFormat,
                        val.Value,
                        val.MinValue,
                        val.MaxValue,
                        val.LowerTolerance,
                        val.UpperTolerance,
                        new MeasureUnitObjectIdentifier(unit.Identifier.TypeId, unit.Identifier.ObjectId));

                    return;
                }
            }
        }
        else
        {
            // Only a boxed double or int counts as numeric, and an int is widened, e.g. 5 becomes
            // 5.0; any other type, such as decimal or a string, gives null.
            double? dblVal = propValueObj is double dbl
                ? dbl
                : propValueObj is int sInt
                ? sInt
                : null;

            if (dblVal.HasValue && !string.IsNullOrEmpty(unitCode))
            {
                // An unknown code returns null here, and the value then carries no unit.
                var unit = _registry.MeasurementsModelRegistry.GetMeasureUnitByCode(unitCode);

                args.Result = new DoubleFormulaValue(
                    DoubleValueKind.Simple,
                    dblVal.Value,
                    0d,
                    0d,
                    0d,
                    0d,
                    unit is null ? null : new MeasureUnitObjectIdentifier(unit.Identifier.TypeId, unit.Identifier.ObjectId));

                return;
            }

            // Reached when the value is not numeric or the unit code is null or empty, so the
            // argument passes through unchanged.
            args.Result = propValueObj;
        }
    }
}
