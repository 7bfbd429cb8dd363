/*
 * Implements the MaxCollection formula function. It takes one collection argument and reduces each
 * numeric item that carries a tolerance or range to a single number. It then builds a Max(...)
 * expression as text from the items and evaluates it with the calculation engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Math
{
    internal sealed class MaxCollection : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public MaxCollection(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Функция MaxCollection() возвращает максимальное значение из коллекции.
        /// <para> MaxCollection(a,b,c,d,...) Возвращает максимальное значение.</para>
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - [1, 2, 3]</para>
        /// <para>Результат:3.</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - ["aa", "bb", "cc"]</para>
        /// <para>Результат: cc.</para>
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, _registry);

            // An argument that is not a collection, including null, gives a null result rather
            // than an error.
            if (!(args.Parameters[0].Evaluate() is IEnumerable<object> collection))
            {
                args.Result = null;
            }
            else
            {
                // Select is deferred, so the kind switch below, and its exception, only run when
                // the values are filtered and joined into the expression.
                var expressionValues = collection.Select(x =>
                {
                    if (x is DoubleFormulaValue doubleValue)
                    {
                        switch (doubleValue.PropValueDoubleFormat)
                        {
                            case DoubleValueKind.Simple
                                or DoubleValueKind.Tolerance
                                or DoubleValueKind.Simple:
                                return doubleValue.Value;
                            // A range contributes its upper bound, so a collection holding 1 and a
                            // range 2..5 is compared as 1 and 5. The other kinds contribute Value
                            // and ignore any tolerance offsets.
                            case DoubleValueKind.Range:
                                return doubleValue.MaxValue;
                            default:
                                throw new ArgumentOutOfRangeException(nameof(doubleValue.PropValueDoubleFormat));
                        }
                    }

                    // Non-numeric items, such as strings, are passed to the expression unchanged.
                    return x;
                });

                // Null items and items whose text is empty are dropped. The rest are converted to
                // text with the registry and become the argument list of the Max expression.
                var maxExpression = new Expression($"Max({string.Join(",", expressionValues.Where(x => !string.IsNullOrEmpty(x?.ToString())).ToStringJoin(_registry))})");
                args.Result = maxExpression.Evaluate();
            }
        }
    }
}
