using System.Linq;

using Welletec.Polynom.Calc;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs
{
    /// <summary>
    /// Formula function that builds a Tolerance value from a nominal and two deviations. A fourth
    /// argument can name a cover unit.
    /// </summary>
    internal sealed class GetDoubleTolerance : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;

        public GetDoubleTolerance(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Функция GetDoubleTolerance() возвращает значение допуска для числовой величины.
        /// <para>Пример 1</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm.</para>
        /// <para>2 - значение верхнего отклонения 0.006 мм.</para>
        /// <para>3 - значение нижнего отклонения -0.006 мм.</para>
        /// <para>Результат: DoubleValueMm::Tolerance = (0.006, -0.006).</para>
        /// <para>Пример 2</para>
        /// <para>Аргументы:</para>
        /// <para>1 - значение величины DoubleValueMm.</para>
        /// <para>2 - значение верхнего отклонения 0.006 мм.</para>
        /// <para>3 - значение нижнего отклонения -0.006 мм.</para>
        /// <para>4 - код единицы измерений DoubleValueCoverMm.</para>
        /// <para>Результат: DoubleValueMm::DoubleValueCoverMm::Tolerance = (0.006, -0.006).</para>
        /// </summary>
        public void Evaluate(string name, FunctionArgs args)
        {
            // Takes three or four arguments. The optional fourth is the cover unit code.
            args.CheckFunctionParametersCount(name, 3, 4, _registry);

            var value = args.Parameters[0].Evaluate().ToDouble(_registry);
            var upperDiv = args.Parameters[1]
                .Evaluate()
                .ToDouble(_registry);
            var lowerDiv = args.Parameters[2]
                .Evaluate()
                .ToDouble(_registry);

            IMeasureUnit coverUnit = null;
            if (args.Parameters.Length > 3)
            {
                var unitCode = args.Parameters[3].Evaluate() as string;
                if (!string.IsNullOrEmpty(unitCode))
                {
                    // The code must match exactly and is case-sensitive. An unknown code leaves
                    // coverUnit null, just as an empty one does.
                    coverUnit = Registry.MeasurementsModelRegistry.AllMeasureUnits.FirstOrDefault(x => x.Code.Equals(unitCode));
                }
            }

            // Without a matched unit, both parts of the identifier are null values, so the result
            // carries no cover unit.
            var coverUnitId = new MeasureUnitObjectIdentifier(coverUnit?.TypeId ?? default, coverUnit?.ObjectId ?? default);
            // Each limit is the nominal plus its deviation, and the deviations are stored as
            // given, so the lower one is expected to carry its sign. For example, 10 with 0.006
            // and -0.006 gives limits 10.006 and 9.994.
            args.Result = new DoubleFormulaValue(
                DoubleValueKind.Tolerance,
                value, value + lowerDiv, value + upperDiv, lowerDiv, upperDiv, coverUnitId);
        }

        public IPropertiesModelRegistry Registry { get; set; }
    }
}
