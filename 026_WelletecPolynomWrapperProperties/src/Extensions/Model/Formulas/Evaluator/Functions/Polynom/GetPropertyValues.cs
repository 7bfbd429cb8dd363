/*
 * Formula function that applies the same per-property logic as GetPropertyValue to every property
 * owner in a collection, returning one result per owner in enumeration order. Items that are not
 * property owners are skipped, so the array can be shorter than the input. A first argument that
 * is not enumerable, including null, returns the fallback itself rather than an array. Otherwise
 * each slot holds a converted double value, a primitive value or the fallback.
 */
using System;
using System.Collections;
using System.Linq;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    internal sealed class GetPropertyValues : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;

        public GetPropertyValues(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);

            // A string argument is enumerable too; its characters are not property owners, so it
            // yields an empty array rather than the fallback.
            var propertyOwner = args.Parameters[0].Evaluate() as IEnumerable;
            var fullCode = args.Parameters[1].Evaluate() as string;
            var defaultValue = args.Parameters[2].Evaluate();

            if (propertyOwner == null)
            {
                args.Result = defaultValue;
                return;
            }

            // items is a lazy filter enumerated twice: once by Count to size the array and once by
            // the loop. The array length matches the loop only if both passes see the same owners.
            var items = propertyOwner.OfType<IPropertyOwner>();
            // For example, a collection holding three owners and one string gives an array of
            // length 3.
            var result = new object[items.Count()];

            // i is the slot for the current owner. It advances once per owner whichever branch
            // fills the slot, so slots line up with owners in order.
            var i = 0;
            foreach (var propertyOwnerItem in items)
            {
                // Each owner's properties are fetched with true and searched by the same full code
                // for every item.
                var property = propertyOwnerItem.GetOwnerProperties(true).GetProperty(fullCode, null);
                if (property != null)
                {
                    if (property.IsDouble)
                    {
                        var measureUnit = property.MeasureUnit;
                        if (property.Value is IDoublePropertyValue doublePropertyValue)
                        {
                            var value = doublePropertyValue.Value;
                            // Simple is preset, so a format type outside the four handled cases
                            // still maps to a simple value.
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
                            // number below stays in basic units.
                            var measUnitId = new MeasureUnitObjectIdentifier(measureUnit?.TypeId ?? 0, measureUnit?.ObjectId ?? 0);

                            var min = doublePropertyValue.MinValue;
                            var max = doublePropertyValue.MaxValue;
                            var lower = doublePropertyValue.LowerTolerance;
                            var upper = doublePropertyValue.UpperTolerance;

                            // All five numbers use the same unit's conversion; if it divided by
                            // 1000, a value of 2500 with a max of 3000 would become 2.5 and 3.
                            result[i] = new DoubleFormulaValue(valueKind,
                                measureUnit?.ConvertFromBasicUnit(value) ?? value,
                                measureUnit?.ConvertFromBasicUnit(min) ?? min,
                                measureUnit?.ConvertFromBasicUnit(max) ?? max,
                                measureUnit?.ConvertFromBasicUnit(lower) ?? lower,
                                measureUnit?.ConvertFromBasicUnit(upper) ?? upper,
                                measUnitId);
                        }
                        else { result[i] = defaultValue; }
                    }
                    else
                    {
                        // A null property value puts the fallback in this slot rather than null.
                        result[i] = property.Value != null ? property.Value.ToPrimitiveValue(_registry) : defaultValue;
                    }
                }
                else { result[i] = defaultValue; }
                i++;
            }

            // An empty collection, or one with no property owners, produces a zero-length array
            // rather than the fallback.
            args.Result = result;
        }
    }
}
