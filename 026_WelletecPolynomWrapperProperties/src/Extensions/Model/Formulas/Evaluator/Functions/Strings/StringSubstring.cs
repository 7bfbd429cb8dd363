/*
 * Formula function taking a string, a zero-based start index and an optional length. It returns
 * the matching substring and accepts two or three arguments.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Возвращает подстроку.
    /// </summary>
    internal sealed class StringSubstring : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringSubstring(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, 3, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            var start = args.Parameters[1].Evaluate().ToInt(_registry);

            // With two arguments, the rest of the string from start is returned. Example: "abcdef"
            // with 2 gives "cdef", and with 2 and 3 gives "cde". A null string gives null, and
            // indices are handed straight to Substring.
            if (args.Parameters.Length == 2)
            {
                args.Result = str?.Substring(start);
                return;
            }

            var length = args.Parameters[2].Evaluate().ToInt(_registry);
            args.Result = str?.Substring(start, length);
        }
    }
}
