/*
 * Formula function that puts a value between a prefix and a suffix. When the value is null or
 * empty, it returns an empty string, so no bare prefix and suffix appear.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Выполняет подстановку переданной строки между переданных префиксом и постфиксом.
    /// </summary>
    internal sealed class StringPrefixSuffix : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringPrefixSuffix(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            var value = args.Parameters[0].Evaluate().ToStr(_registry);
            var prefix = args.Parameters[1].Evaluate().ToStr(_registry);
            var suffix = args.Parameters[2].Evaluate().ToStr(_registry);

            // A null prefix or suffix concatenates as nothing. Example: value "12", prefix "(",
            // suffix ")" gives "(12)", while value "" gives "".
            args.Result = string.IsNullOrEmpty(value) ? string.Empty : prefix + value + suffix;
        }
    }
}
