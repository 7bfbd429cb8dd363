/*
 * Formula function that takes a property owner, a property's full code and a fallback, and returns
 * the code of that property's measure unit. The owner's properties are fetched with true and
 * searched by full code. A missing owner, property, unit or unit code makes the fallback the
 * result.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetPropertyUnit : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetPropertyUnit(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            var propertyOwner = args.Parameters[0].Evaluate() as IPropertyOwner;
            var fullCode = args.Parameters[1].Evaluate() as string;
            var defaultValue = args.Parameters[2].Evaluate();

            args.Result = propertyOwner?.GetOwnerProperties(true).GetProperty(fullCode, null)?.MeasureUnit?.Code ?? defaultValue;
        }
    }
}
