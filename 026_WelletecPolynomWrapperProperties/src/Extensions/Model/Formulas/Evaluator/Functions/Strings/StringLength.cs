/*
 * Formula function returning the length of its argument after ToStr. A value that converts to null
 * counts as length 0, the same as an empty string.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Возвращает длину строки.
    /// </summary>
    internal sealed class StringLength : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringLength(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            // Example: "abc" gives 3, and null gives 0.
            args.Result = str?.Length ?? 0;
        }
    }
}
