using System.Globalization;
using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting 
{ 
    /// <summary>
    /// Преобразовать значение к типу string.  
    /// </summary>
    /// <param name="value">Преобразуемое значение.</param>[Optional, Default = String.Empty]
    /// <param name="cultureInfo">Информация о локализации.</param>[Optional, Default = Инвариантная культура] 
    /// <returns>Возвращает преобразованное значение</returns>
    /// <example>Пример использования для преобразования значения в типе int к типу string.
    /// <code>AsString(48)</code>
    /// Результат расчета: формулы вернет значение: <b>'48'</b>.
    /// </example> 
	internal sealed class AsString : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public AsString(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes one or two arguments. When the value is null, it is passed to ToStr as is, unlike
        /// ToString, which first turns null into an empty string.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, 2, _registry);
            object value = args.Parameters[0].Evaluate();
            IFormatProvider? cultureInfo = null;
            if (args.Parameters.Length == 2)
            {
                // The second argument is a culture name. CultureInfo.GetCultureInfo throws
                // CultureNotFoundException for a name it does not recognise, and with one argument
                // the provider stays null.
                cultureInfo = CultureInfo.GetCultureInfo(args.Parameters[1].Evaluate().ToStr(_registry));
            }
            args.Result = value.ToStr(_registry, cultureInfo);
        }
    }
}
