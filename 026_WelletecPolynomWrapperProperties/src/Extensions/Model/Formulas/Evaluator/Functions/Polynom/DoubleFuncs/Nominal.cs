using System;

using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function giving the nominal of a value in any of its three forms.
    /// </summary>
    internal sealed class Nominal : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public Nominal(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// <para>Функция Nominal() возвращает номинальное значение для числовой величины.</para>
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14, оформленное как диапазон (3.12; 3.16).</para>
        /// <para>Результат: 3.14.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14 с заданным допуском (-0.01; 0.02).</para>
        /// <para>Результат: 3.14.</para>
        /// <para>Пример 3</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14, оформленное как номинал.</para>
        /// <para>Результат: 3.14.</para>
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            var value = args.Parameters[0].Evaluate();
            if (value is DoubleFormulaValue doubleValue)
            {
                switch (doubleValue.PropValueDoubleFormat)
                {
                    case DoubleValueKind.Range:
                        // A Range gives its midpoint. For example, 3.12..3.16 gives 3.14, whatever
                        // Value holds.
                        args.Result = 0.5 * (doubleValue.MinValue + doubleValue.MaxValue);
                        break;

                    case DoubleValueKind.Tolerance:
                        // The deviations are ignored and only the stored nominal is returned.
                        args.Result = doubleValue.Value;
                        break;

                    case DoubleValueKind.Simple:
                        args.Result = doubleValue.Value;
                        break;

                    default:
                        // Any kind outside these three, such as List, throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                throw new EvaluatorException(string.Format(StringResources.FormulaIncorrectPropertyTypeForFunctionException, nameof(Nominal)));
            }
        }
    }
}
