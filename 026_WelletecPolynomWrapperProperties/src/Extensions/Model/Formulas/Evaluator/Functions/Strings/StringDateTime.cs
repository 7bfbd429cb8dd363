using System.Globalization;
using Welletec.Polynom.Calc;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings 
{ 
    /// <summary>
    /// Преобразовать DateTime в форматированную строку.
    /// </summary>
    /// <param name="dateTime">Дата и время для отображения.</param>
    /// <param name="format">Параметры форматирования.</param> [Optional, Default = dd.MM.yyyy HH:mm:ss]
    /// <param name="cultureInfo">Информация о локализации.</param> [Optional, Default = Пустая строка]
    /// <returns>Возвращает значение строкового типа.</returns>
    /// <example>
    /// Пример использования для преобразования времени в строковое значение.
    /// <code>StringDateTime(GetPropertyValue(Group([3]), null, "PropTest_T_D"),"dd.MM.yyyy")</code>
    /// Результат расчета: формулы вернет значение: <b>'01.01.2019'</b>.
    /// </example>
	internal sealed class StringDateTime : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public StringDateTime(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Takes one to three arguments: the value, an optional format and an optional culture
        /// name. A culture is used only when a format is also given.
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            EvaluatorExtensions.CheckFunctionParametersCount(name, args, 1, 3, _registry);

            DateTime dateTime = args.Parameters[0].Evaluate().ToDateTime(_registry);
            // This default format applies only when there is one argument. An explicit empty
            // format is passed to DateTime.ToString, which then uses its general format instead.
            var format = "dd.MM.yyyy HH:mm:ss";
            IFormatProvider? cultureInfo = null;

            if (args.Parameters.Length > 1)
            {
                format = args.Parameters[1].Evaluate().ToStr(_registry);
                if (args.Parameters.Length == 3)
                {
                    // An unrecognised culture name throws. With no culture, a null provider means
                    // DateTime.ToString uses the current culture for month names and separators.
                    cultureInfo = CultureInfo.GetCultureInfo(args.Parameters[2].Evaluate().ToStr(_registry));
                }
            }

            args.Result = dateTime.ToString(format, cultureInfo);
        }
    }
}
