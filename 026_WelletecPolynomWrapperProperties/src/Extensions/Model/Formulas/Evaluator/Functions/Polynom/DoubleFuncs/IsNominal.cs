using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function telling whether a value has the Nominal kind.
    /// </summary>
    internal sealed class IsNominal : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public IsNominal(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Функция IsNominal() возвращает признак того, что указанное числовое значение не содержит допуск.
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm без указания верхнего и нижнего отклонений.</para>
        /// <para>Результат: True.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm с указанием верхнего и нижнего отклонений.</para>
        /// <para>Результат: False.</para>
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            // A result that is not a DoubleFormulaValue, null included, gives false rather than an
            // error.
            var value = args.Parameters[0].Evaluate();
            if (value is DoubleFormulaValue formulaValue)
            {
                // Every other kind, Tolerance and Range among them, gives false.
                switch (formulaValue.PropValueDoubleFormat)
                {
                    case DoubleValueKind.Simple:
                        args.Result = true;
                        return;

                    default:
                        args.Result = false;
                        return;
                }
            }

            args.Result = false;
        }
    }
}
