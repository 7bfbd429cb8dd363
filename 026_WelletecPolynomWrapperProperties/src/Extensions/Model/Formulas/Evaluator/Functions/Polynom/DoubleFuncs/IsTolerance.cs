using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function telling whether a value has the Tolerance kind.
    /// </summary>
    internal sealed class IsTolerance : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public IsTolerance(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Функция IsTolerance() возвращает признак того, что указанное числовое значение оформлено как допуск.
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm без указания верхнего и нижнего отклонений.</para>
        /// <para>Результат: False.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm с указанием верхнего и нижнего отклонений.</para>
        /// <para>Результат: True.</para>
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            // A result that is not a DoubleFormulaValue, null included, gives false rather than an
            // error.
            var value = args.Parameters[0].Evaluate();
            if (value is DoubleFormulaValue formulaValue)
            {
                // Range and Nominal both give false, even though a Range also has limits.
                switch (formulaValue.PropValueDoubleFormat)
                {
                    case DoubleValueKind.Tolerance:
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
