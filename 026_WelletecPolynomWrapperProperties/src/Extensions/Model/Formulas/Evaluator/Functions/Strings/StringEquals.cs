using System;
using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Определить равенство строк. 
    /// </summary>
    /// <param name="str1">Строка №1.</param>
    /// <param name="str2">Строка №2.</param>
    /// <param name="ignoreCase">True, если регистр не учитывается.</param> [Optional, Default = True]
    /// <returns>Возвращает True, если строки равны.</returns>
    /// <example>Пример использования для сравнения строк без учета регистра
    /// <code>StringEquals(StringCut(GetPropertyValue(group([4]), null, "TEST_BD_B"), 2, 5), "на С")</code>
    /// Результат расчета: формулы вернет значение: <b>'True'</b>.
    /// </example>
    internal sealed class StringEquals : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringEquals(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes two or three arguments, and case is ignored unless the third argument converts to
        /// False.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 2, 3, _registry);

            var str1 = args.Parameters[0].Evaluate().ToStr(_registry);
            var str2 = args.Parameters[1].Evaluate().ToStr(_registry);
            var ignoreCase = true;

            if (args.Parameters.Length == 3)
            {
                ignoreCase = args.Parameters[2].Evaluate().ToBool(_registry);
            }

            // Comparison uses the current culture rather than ordinal rules, so the result can
            // vary with the thread culture, for example for "i" and "I" under Turkish rules.
            args.Result = string.Equals(str1, str2, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        }
    }
}
