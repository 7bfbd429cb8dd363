/*
 * Formula function that takes no arguments and returns the local date and time of the machine
 * running this code. The argument count is checked before the result is set.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Возвращает дату и время с компьютера приложения.
    /// </summary>
    internal sealed class AppServerDateTime : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public AppServerDateTime(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 0, _registry);
            // DateTime.Now is local time, so the value depends on the time zone of the process
            // host.
            args.Result = DateTime.Now;
        }
    }
}
