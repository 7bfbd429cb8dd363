/*
 * Formula function that removes leading and trailing white space from its argument after ToStr. A
 * null stays null.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Удаляет из поданной в нее строки все начальные и конечный пробелы. 
    /// </summary>
    internal sealed class StringTrim : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringTrim(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            // Trim without arguments strips all white-space characters, including tabs and line
            // breaks, not just spaces.
            args.Result = str?.Trim();
        }
    }
}
