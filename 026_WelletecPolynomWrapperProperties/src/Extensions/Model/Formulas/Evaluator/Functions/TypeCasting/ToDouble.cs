using System.Globalization;
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary> 
    /// Преобразовать значение к типу double.  
    /// </summary> 
    /// <param name="value">Преобразуемое значение.</param> 
    /// <param name="cultureInfo">Информация о локализации.</param>[Optional, Default = Инвариантная культура] 
    /// <returns>Возвращает преобразованное значение.</returns> 
    /// <example>Пример использования для преобразования значения в типе int к типу double. 
    /// <code>ToDouble(0)</code> 
    /// Результат расчета: формулы вернет значение: <b>'0'</b>. 
    /// </example> 
	internal sealed class ToDouble : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public ToDouble(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes one or two arguments. The optional second argument names the culture used for
        /// parsing, so "1,5" can parse as 1.5 under a culture that uses a comma as the decimal
        /// separator.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, 2, _registry);
            var value = args.Parameters[0].Evaluate();
            IFormatProvider? cultureInfo = null;
            if (args.Parameters.Length == 2)
            {
                cultureInfo = CultureInfo.GetCultureInfo(args.Parameters[1].Evaluate().ToStr(_registry));
            }
            args.Result = value.ToDouble(_registry, cultureInfo);
        }
    }
}
