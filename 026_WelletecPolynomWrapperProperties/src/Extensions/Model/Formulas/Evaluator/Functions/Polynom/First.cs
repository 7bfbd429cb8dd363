/*
 * Formula function that returns the first element of a collection argument. It returns null when
 * the argument is not enumerable or has no usable element.
 */
using Welletec.Polynom.Calc;
using System.Collections;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class First : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public First(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);
            var collection = args.Parameters[0].Evaluate() as IEnumerable;
            // OfType<object> drops null elements, so a leading null is skipped and the first
            // non-null element is returned.
            args.Result = collection?.OfType<object>().FirstOrDefault();
        }
    }
}
