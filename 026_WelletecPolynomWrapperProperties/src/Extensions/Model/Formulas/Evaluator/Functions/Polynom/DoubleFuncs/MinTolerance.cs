using System;

using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function giving the lower deviation of a value in any of its three forms.
    /// </summary>
    internal sealed class MinTolerance : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public MinTolerance(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// <para>Функция MinTolerance() возвращает минимальное отклонение для числовой величины.</para>
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14, оформленное как диапазон (3.12; 3.16).</para>
        /// <para>Результат: -0.02.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14 с заданным допуском (-0.01; 0.02).</para>
        /// <para>Результат: -0.01.</para>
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
                        // A Range is read as symmetric, so the deviation is the negative
                        // half-width. For example, 3.12..3.16 gives -0.02.
                        args.Result = -0.5 * (doubleValue.MaxValue - doubleValue.MinValue);
                        break;

                    case DoubleValueKind.Tolerance:
                        // The stored signed deviation is returned as is.
                        args.Result = doubleValue.LowerTolerance;
                        break;

                    case DoubleValueKind.Simple:
                        // For a Nominal this returns the value itself, not zero.
                        args.Result = doubleValue.Value;
                        break;

                    default:
                        // Any kind outside these three, such as List, throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                throw new EvaluatorException(string.Format(StringResources.FormulaIncorrectPropertyTypeForFunctionException, nameof(MinTolerance)));
            }
        }
    }
}
