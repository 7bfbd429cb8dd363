/*
 * Formula function that upper-cases its argument after ToStr. It returns null when the argument
 * converts to null.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Возвращает строку, в который все символы преобразованы к верхнему регистру.
    /// </summary>
    internal sealed class StringToUpper : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringToUpper(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            // ToUpper without arguments uses the current culture, so some letters can map
            // differently between cultures.
            args.Result = str?.ToUpper();
        }
    }
}
