using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Создать массив строк из send-параметров.
    /// </summary>
    /// <param name="parameters">Список строк.</param>
    /// <returns>Возвращает массив строк.</returns>
    /// <example>Пример использования для для создания массива строк.
    /// <code>StringArray("Первый", "Второй")</code>
    /// Результат расчета: формулы вернет массив строк: <b>'["Первый", "Второй"]'</b>.
    /// </example>
	internal sealed class StringArray : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringArray(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes 0 to 100000 arguments, so StringArray() gives an empty array. Every argument is
        /// evaluated and turned into a string, in the order given.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 0, 100_000, _registry);
            var strings = args.Parameters.Select(t => t.Evaluate().ToStr(_registry)).ToArray();
            args.Result = strings;
        }
    }
}
