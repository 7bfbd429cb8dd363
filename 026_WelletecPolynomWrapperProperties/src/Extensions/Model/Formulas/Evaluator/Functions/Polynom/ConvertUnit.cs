/*
 * Formula function with three arguments (source unit code, target unit code, value) that converts
 * the value between measure units found by code in the measurements registry. The conversion
 * passes through the basic unit of the entity both units measure. Unit lookup goes through the
 * Registry property, so it must be set before Evaluate. Argument checks and number conversion use
 * the constructor registry instead.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class ConvertUnit : IEvaluatorWithRegistry
    {
        private readonly PropertiesModelRegistry _registry;
        public ConvertUnit(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Assigned from outside. Evaluate dereferences it to reach MeasurementsModelRegistry
        /// without a null check.
        /// </summary>
        public IPropertiesModelRegistry Registry { get; set; }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);
            var unitFromCode = args.Parameters[0].Evaluate() as string;
            var unitToCode = args.Parameters[1].Evaluate() as string;
            var value = args.Parameters[2].Evaluate().ToDouble(_registry);

            var measurementsRegistry = Registry.MeasurementsModelRegistry;
            var unitFrom = measurementsRegistry.GetMeasureUnitByCode(unitFromCode);
            var unitTo = measurementsRegistry.GetMeasureUnitByCode(unitToCode);
            // An unknown code, or units of different measure entities, returns the input value
            // unconverted instead of failing.
            if (unitFrom == null || unitTo == null || unitFrom.MeasureEntity != unitTo.MeasureEntity)
            {
                args.Result = value;   //не нашли единиицы измерения или их величины не совпдают
                return;
            }

            // The value goes into the entity's basic unit first and then out to the target. This
            // lets any two units of one entity convert without a direct factor between them.
            args.Result = unitTo.ConvertFromBasicUnit(unitFrom.ConvertToBasicUnit(value));
        }
    }
}
