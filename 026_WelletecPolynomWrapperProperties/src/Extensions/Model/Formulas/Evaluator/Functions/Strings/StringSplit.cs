/*
 * Formula function that splits a string into non-empty parts. Every character of the separator
 * argument acts as its own delimiter.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Разделяет строку по указанному разделителю между словами, возвращая массив.
    /// </summary>
    internal sealed class StringSplit : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringSplit(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            var separator = args.Parameters[1].Evaluate().ToStr(_registry);
            // An empty or null separator gives an empty array even for non-empty text, and a null
            // string gives null. Example: "a, b" with ", " splits on both the comma and the space,
            // giving "a" and "b".
            args.Result = string.IsNullOrEmpty(separator) ? Array.Empty<string>() : str?.Split(separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
