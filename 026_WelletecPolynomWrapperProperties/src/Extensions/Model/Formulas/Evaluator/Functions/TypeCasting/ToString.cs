using System.Globalization;
using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>
    /// Преобразовать значение к типу string.  
    /// </summary>
    /// <param name="value">Преобразуемое значение.</param>[Optional, Default = String.Empty]
    /// <param name="cultureInfo">Информация о локализации.</param>[Optional, Default = Инвариантная культура] 
    /// <returns>Возвращает преобразованное значение.</returns>
    /// <example>Пример использования для преобразования значения в типе int к типу string.
    /// <code>ToString(48)</code>
    /// Результат расчета: формулы вернет значение: <b>'48'</b>.
    /// </example>        
	internal sealed class ToString : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public ToString(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes one or two arguments, where the second is a culture name.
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
            // A null value is turned into an empty string before conversion, so ToString(null)
            // gives an empty string rather than whatever ToStr does with null.
            args.Result = (value ?? string.Empty).ToStr(_registry, cultureInfo);
        }
    }
}
