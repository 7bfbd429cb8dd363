using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>
    /// Определяет пустое значение для переданного параметра. 
    /// </summary>
    /// <param name="value">Значение, которое проверяется.</param>
    /// <returns>Возвращает <b>True</b>, если значение пустое; иначе - <b>False</b>.</returns>
    /// <example>Пример использования для проверки пустого значения
    /// <code>IsNull(GetPropertyValue(pAreaOfUse, 0, "BLK_REF"))</code>
    /// Результат расчета: формулы вернет значение: <b>True</b> или <b>False</b>.
    /// </example>
	internal sealed class IsNull : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public IsNull(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes exactly one argument.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, _registry);
            var obj = args.Parameters[0].Evaluate();
            // This is true only for an actual null reference. An empty string or a zero is not
            // null, so IsNull("") returns False.
            args.Result = obj == null;
        }
    }
}
