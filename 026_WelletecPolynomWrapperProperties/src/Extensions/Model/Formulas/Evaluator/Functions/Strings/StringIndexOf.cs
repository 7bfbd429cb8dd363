using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Возвращает позицию первого вхождения указанной строки в заданной позиции этой строки.   
    /// </summary>
    /// <param name="fullString">Строка для поиска.</param>
    /// <param name="subString">Искомая строка.</param>
    /// <param name="ignoreCase">True, если регистр не учитывается.</param> [Optional, Default = True]
    /// <returns>Возвращает позиция первого вхождения anotherString в этой строки; в противном случае — –1.</returns>
    /// <example>
    /// Пример использования для выявления первой позиции искомой строки. 
    /// <code>StringIndexOf("Lorem ipsum dolor sit amet", "ipsum")</code>
    /// Результат расчета: формулы вернет значение: <b>'6'</b>.
    /// </example> 
	internal sealed class StringIndexOf : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringIndexOf(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes two or three arguments, and case is ignored unless the third argument is False.
        /// The returned position is zero-based, so "ipsum" in "Lorem ipsum" gives 6.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 2, 3, _registry);

            var fullString = args.Parameters[0].Evaluate().ToStr(_registry);
            var subString = args.Parameters[1].Evaluate().ToStr(_registry);
            var ignoreCase = true;

            if (args.Parameters.Length == 3)
            {
                ignoreCase = args.Parameters[2].Evaluate().ToBool(_registry);
            }

            // When either string is null the result is -1. An empty search string
            // matches at once and returns 0, and the culture-aware comparison can give results
            // that differ from an ordinal search.
            args.Result = subString == null ? -1 : fullString?.IndexOf(subString, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture) ?? -1;
        }
    }
}
