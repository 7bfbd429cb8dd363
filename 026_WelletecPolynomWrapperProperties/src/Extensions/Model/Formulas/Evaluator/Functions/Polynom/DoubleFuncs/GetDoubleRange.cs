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
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs;

internal sealed class GetDoubleRange : IEvaluatorWithRegistry
{
    private readonly PropertiesModelRegistry _registry;
    public GetDoubleRange(PropertiesModelRegistry registry)
    {
        _registry = registry;
    }
    public void Evaluate(string name, FunctionArgs args)
    {
        // Accepts two or three arguments; the unit code is read only when a third argument is
        // present.
        args.CheckFunctionParametersCount(name, 2, 3, _registry);

        var from = args.Parameters[0].Evaluate().ToDouble(_registry);

        var to = args.Parameters[1].Evaluate().ToDouble(_registry);

        IMeasureUnit unit = null;

        if (args.Parameters.Length > 2)
        {
            var unitCode = args.Parameters[2].Evaluate() as string;

            if (!string.IsNullOrEmpty(unitCode))
            {
                unit = Registry.MeasurementsModelRegistry
                    .AllMeasureUnits
                    .FirstOrDefault(x => x.Code.Equals(unitCode));
            }
        }

        // With no unit found, both identifier parts fall back to their type defaults instead of
        // the identifier being null.
        var identifier = new MeasureUnitObjectIdentifier(unit?.TypeId ?? default, unit?.ObjectId ?? default);

        // The bounds fill both the min/max and the tolerance slots while the value itself is 0,
        // e.g. bounds 2 and 8 give value 0, min 2, max 8 and tolerances 2 and 8.
        args.Result = new DoubleFormulaValue(
            DoubleValueKind.Range,
            0d,
            from,
            to,
            from,
            to,
            identifier
        );
    }

    /// <summary>
    /// Assigned after construction; the unit lookup reads it, so it must be set before a call
    /// passes a non-empty unit code.
    /// </summary>
    public IPropertiesModelRegistry Registry { get; set; }
}
