using Welletec.Polynom.Calc;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>
    /// Извлечь текст из форматированного значения.  
    /// </summary>
    /// <param name="value">Форматированный текст.</param>
    /// <returns>Возвращает преобразованное значение.</returns>
    /// <example>Пример использования для извлечения текста из форматированного текста
    /// <code>ToPlainText("<strong>Text</strong>")</code>
    /// Результат расчета: формулы вернет значение: <b>'Text'</b>.
    /// </example> 
	internal sealed class ToPlainText : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public ToPlainText(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes exactly one argument. The value is turned into text first, and RtfValueTools then
        /// removes the formatting so only the text remains.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, _registry);
            string rtf = args.Parameters[0].Evaluate().ToStr(_registry);
            args.Result = RtfValueTools.ToPlainText(rtf);
        }
    }
}
