using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Извлечь элемент массива строк по индексу.  
    /// </summary>
    /// <param name="strings">Массив строк для разделения.</param>
    /// <param name="index">Индекс.</param>
    /// <returns>Возвращает отдельную строку.</returns>
    /// <example>Пример использования для разделения строки.
    /// <code>StringExtract(StringSplit("Lorem,ipsum,dolor,sit,amet", ","), 1)</code>
    /// Результат расчета: формулы вернет значение: <b>'ipsum'</b>.
    /// </example>
	internal sealed class StringExtract : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringExtract(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes exactly two arguments: a sequence of strings and a zero-based index.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 2, _registry);
            // A first argument that is not an IEnumerable of string becomes null here. The
            // expression then yields null rather than throwing.
            var strings = (args.Parameters[0].Evaluate() as IEnumerable<string>)?.ToArray();
            var index = args.Parameters[1].Evaluate().ToInt(_registry);
            // An index below 0 or at or past the array length throws IndexOutOfRangeException. For
            // example, index 5 on a five-item array throws.
            args.Result = strings?[index];
        }
    }
}
