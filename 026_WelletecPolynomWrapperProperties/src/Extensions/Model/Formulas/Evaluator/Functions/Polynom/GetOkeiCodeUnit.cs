/*
 * Formula function that takes an OKEI code and a fallback value and returns the code of the first
 * measure unit whose OKEI code equals the given one. The fallback is returned when no unit matches
 * or the matched unit's code is null.
 */
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetOkeiCodeUnit : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;

        public IPropertiesModelRegistry Registry { get; set; }

        public GetOkeiCodeUnit(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            // A non-string first argument becomes null here, and static Equals treats two nulls as
            // equal, so it matches only a unit whose OKEI code is also null.
            var okeiCode = args.Parameters[0].Evaluate() as string;
            var defaultValue = args.Parameters[1].Evaluate();

            args.Result = Registry.MeasurementsModelRegistry.AllMeasureUnits.FirstOrDefault(x => Equals(x.CodeOkei, okeiCode))?.Code ?? defaultValue;
        }
    }
}
