using System;

using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function giving the lower limit of a value in any of its three forms.
    /// </summary>
    internal sealed class MinRange : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public MinRange(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// <para>Функция MinRange() возвращает минимальное значение диапазона для числовой величины.</para>
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14, оформленное как диапазон.</para>
        /// <para>Результат: 3.14.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - Double значение 3.14 с заданным допуском (-0.01; 0.02).</para>
        /// <para>Результат: 3.13.</para>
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
                        args.Result = doubleValue.MinValue;
                        break;

                    case DoubleValueKind.Tolerance:
                        // LowerTolerance is signed and is added to the nominal. For example, 3.14
                        // with -0.01 gives 3.13.
                        args.Result = doubleValue.Value + doubleValue.LowerTolerance;
                        break;

                    case DoubleValueKind.Simple:
                        // A plain nominal has no spread, so its lower limit is the value itself.
                        args.Result = doubleValue.Value;
                        break;

                    default:
                        // Any kind outside these three, such as List, throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // A non-double argument throws here, whereas the Is* functions return false for
                // it.
                throw new EvaluatorException(string.Format(StringResources.FormulaIncorrectPropertyTypeForFunctionException, nameof(MinRange)));
            }
        }
    }
}
