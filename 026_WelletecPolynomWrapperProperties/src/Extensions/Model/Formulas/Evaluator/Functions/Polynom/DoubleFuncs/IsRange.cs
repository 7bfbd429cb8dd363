using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function telling whether a value has the Range kind.
    /// </summary>
    internal sealed class IsRange : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public IsRange(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// <para>Функция IsRange() возвращает признак того, что указанное числовое значение оформлено как диапазон.</para>
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm без указания верхнего и нижнего отклонений.</para>
        /// <para>Результат: False.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm с указанием верхнего и нижнего отклонений.</para>
        /// <para>Результат: False.</para>
        /// <para>Пример 3</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm с указанием минимального и максимального значений.</para>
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
                // A Tolerance value also has limits, but only the Range kind counts here. A plain
                // nominal and a toleranced value both give false.
                switch (formulaValue.PropValueDoubleFormat)
                {
                    case DoubleValueKind.Range:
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
