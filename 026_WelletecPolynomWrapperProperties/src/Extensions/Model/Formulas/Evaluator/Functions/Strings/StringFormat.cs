using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Форматировать строку по шаблону на основе передаваемых параметров.
    /// </summary>
    /// <param name="format">Строка для форматирования.</param>
    /// <param name="value1">Позиция 1.</param>[Optional, Default = String.Empty]
    /// <param name="value2">Позиция 2.</param>[Optional, Default = String.Empty]
    /// <param name="value3">Позиция 3.</param>[Optional, Default = String.Empty]
    /// <returns>Возвращает форматированную строку.</returns>
    /// <example>
    /// Пример использования для форматирования строки с объединением массива. 
    /// <code>StringFormat("{0} {1} {2}", First(Group([4]), "S"), StringJoin(Group([4], "*"), ", "), 555)</code>
    /// Результат расчета: формулы вернет значение: <b>'1 Строка, Строка2, Строка3 555'</b>.
    /// </example> 
	internal sealed class StringFormat : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringFormat(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes a format string plus 0 to 99999 values.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, 100_000, _registry);

            var format = args.Parameters[0].Evaluate().ToStr(_registry);
            // The values are passed to string.Format without calling ToStr, so each one is
            // formatted by its own ToString under the current culture.
            object[] strings = args.Parameters.Skip(1).Select(t => t.Evaluate()).ToArray();

            // string.Format throws FormatException when a placeholder index has no value. For
            // example, "{0} {1}" with one value throws.
            args.Result = string.Format(format, strings);
        }
    }
}
