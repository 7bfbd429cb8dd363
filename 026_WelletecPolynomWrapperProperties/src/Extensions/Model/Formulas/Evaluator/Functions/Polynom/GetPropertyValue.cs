/*
 * Formula function that takes a property owner, a property's full code and a fallback, and returns
 * the property's value in a form formulas can use. Double properties become a DoubleFormulaValue
 * whose value, bounds and tolerances are converted from the basic unit into the property's measure
 * unit and tagged with that unit's identifiers. Other properties go through ToPrimitiveValue. A
 * missing owner or property, a double property whose value is not a double value, or a null value
 * returns the fallback.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetPropertyValue : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetPropertyValue(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            var propertyOwner = args.Parameters[0].Evaluate() as IPropertyOwner;
            var fullCode = args.Parameters[1].Evaluate() as string;
            var defaultValue = args.Parameters[2].Evaluate();

            // The null-conditional call leaves property null when the first argument is not a
            // property owner, which sends control to the final fallback branch.
            var property = propertyOwner?.GetOwnerProperties(true).GetProperty(fullCode, null);
            if (property != null)
            {
                if (property.IsDouble)
                {
                    var measureUnit = property.MeasureUnit;
                    if (property.Value is IDoublePropertyValue doublePropertyValue)
                    {
                        var value = doublePropertyValue.Value;
                        // Simple is preset, so a format type outside the four handled cases still
                        // maps to a simple value.
                        var valueKind = DoubleValueKind.Simple;

                        switch (doublePropertyValue.FormatType)
                        {
                            case Common.PropValueDoubleFormat.Tolerance:
                                valueKind = DoubleValueKind.Tolerance;
                                break;

                            case Common.PropValueDoubleFormat.Range:
                                valueKind = DoubleValueKind.Range;
                                break;

                            case Common.PropValueDoubleFormat.NumberInRange:
                                valueKind = DoubleValueKind.NumberInRange;
                                break;

                            case Common.PropValueDoubleFormat.Simple:
                                valueKind = DoubleValueKind.Simple;
                                break;
                        }
                        // Without a measure unit both identifier parts become zero, and each
                        // number below passes through unconverted, still in basic units.
                        var measUnitId = new MeasureUnitObjectIdentifier(measureUnit?.TypeId ?? 0, measureUnit?.ObjectId ?? 0);

                        var min = doublePropertyValue.MinValue;
                        var max = doublePropertyValue.MaxValue;
                        var lower = doublePropertyValue.LowerTolerance;
                        var upper = doublePropertyValue.UpperTolerance;

                        // All five numbers go through the same unit's conversion. If that
                        // conversion divided by 1000, for example, a stored value of 2500 with a
                        // max of 3000 would come out as 2.5 and 3.
                        args.Result = new DoubleFormulaValue(valueKind,
                            measureUnit?.ConvertFromBasicUnit(value) ?? value,
                            measureUnit?.ConvertFromBasicUnit(min) ?? min,
                            measureUnit?.ConvertFromBasicUnit(max) ?? max,
                            measureUnit?.ConvertFromBasicUnit(lower) ?? lower,
                            measureUnit?.ConvertFromBasicUnit(upper) ?? upper,
                            measUnitId);
                    }
                    else { args.Result = defaultValue; }
                }
                else
                {
                    // Non-double properties are reduced to a primitive value through the registry.
                    // A null value returns the fallback rather than null.
                    args.Result = property.Value != null ? property.Value.ToPrimitiveValue(_registry) : defaultValue;
                }
            }
            else { args.Result = defaultValue; }
        }
    }
}
