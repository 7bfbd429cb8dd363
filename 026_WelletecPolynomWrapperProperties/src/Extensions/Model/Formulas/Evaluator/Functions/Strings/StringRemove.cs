/*
 * Formula function that deletes every occurrence of each listed substring from a string, one
 * listed item after another.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Возвращает строку, в которой все указанные подстроки удалены.
    /// </summary>
    internal sealed class StringRemove : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringRemove(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            var items = args.Parameters[1].Evaluate() as IEnumerable<string>;
            // The second argument must be an IEnumerable<string>; anything else, or a null string,
            // returns the string unchanged. Example: "a-b_c" with "-" and "_" gives "abc".
            if (str != null && items != null)
                foreach (var s in items)
                    str = str.Replace(s, string.Empty);
            args.Result = str;
        }
    }
}
