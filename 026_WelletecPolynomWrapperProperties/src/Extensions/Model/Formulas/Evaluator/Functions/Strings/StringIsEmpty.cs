using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Выяснить, является ли строка пустой.  
    /// </summary>
    /// <param name="str">Проверяемая строка.</param>
    /// <returns>Возвращает false, если строка не пустая.</returns>
    /// <example>
    /// Пример использования для проверки строки на пустое значение.
    /// <code>StringIsEmpty("Lorem")</code>
    /// Результат расчета: формулы вернет значение: <b>'False'</b>.
    /// </example>
	internal sealed class StringIsEmpty : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringIsEmpty(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes exactly one argument. Both null and "" give True, but whitespace does not count as
        /// empty, so StringIsEmpty(" ") gives False.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, _registry);
            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            args.Result = string.IsNullOrEmpty(str);
        }
    }
}
