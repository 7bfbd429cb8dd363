using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>
    /// Преобразовать значение к типу bool.
    /// </summary>
    /// <param name="value">Преобразуемое значение.</param>
    /// <returns>Возвращает преобразованное значение.</returns>
    /// <example>Пример использования для преобразования значения в типе int к типу bool.
    /// <code>ToBool(0)</code>
    /// Результат расчета: формулы вернет значение: <b>'False'</b>.
    /// </example>       
	internal sealed class ToBool : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public ToBool(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes exactly one argument. How text or numbers turn into True or False is left to the
        /// ToBool extension; for example, ToBool(0) gives False.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, _registry);
            object value = args.Parameters[0].Evaluate();
            args.Result = value.ToBool(_registry);
        }
    }
}
