using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Возвращает строку, полученную путем замены всех вхождений указанной строки в данной строке на другую строку.
    /// </summary>
    internal sealed class StringReplace : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringReplace(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            var item = args.Parameters[1].Evaluate().ToStr(_registry);
            var replace = args.Parameters[2].Evaluate().ToStr(_registry);
            // The result is null only when the source string is null. A null search value leaves
            // the string unchanged; otherwise string.Replace applies its usual rules.
            args.Result = item == null ? str : str?.Replace(item, replace);
        }
    }
}
