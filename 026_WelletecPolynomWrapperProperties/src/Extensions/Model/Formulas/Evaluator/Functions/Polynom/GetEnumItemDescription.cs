/*
 * Formula function with three arguments: an object, a property code and a fallback value. It
 * returns the description of the enum item held by that object's property. The property is looked
 * up among the owner's properties, and only enum-with-description definitions are inspected. The
 * item is read from whichever of the int, double, bool or string enum value types the property
 * value has. In every other case, including a non-owner object or a missing property, the third
 * argument is returned unchanged.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using static Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.IEnumWithDescriptionItem;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom
{
    /// <summary>
    /// Функция, возвращающая описание выбранного значения перечислимого типа свойства.<para/>
    /// В случае, если описания нет, то возвращает значение свойства.
    /// </summary>
    internal sealed class GetEnumItemDescription : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public GetEnumItemDescription(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 3, _registry);
            var obj = args.Parameters[0].Evaluate() as IPropertyOwner;
            var propertyCode = args.Parameters[1].Evaluate() as String;
            var enumValue = args.Parameters[2].Evaluate();
            // The owner's properties are requested with true and searched with null as the second
            // argument. A non-owner object leaves property null, which fails the definition check
            // below.
            var property = obj?.GetOwnerProperties(true).GetProperty(propertyCode, null);
            if (property?.Definition is IEnumWithDescriptionPropertyDefinition)
            {
                IEnumWithDescriptionItem enumItem = null;
                // The switch only extracts the item. A null value leaves enumItem null and falls
                // back to the third argument. A value of any type other than the four enum value
                // types throws ArgumentOutOfRangeException.
                switch (property.Value)
                {
                    case IEnumIntPropertyValue enumIntPropertyValue:
                        enumItem = enumIntPropertyValue.Value;
                        break;
                    case IEnumDoublePropertyValue enumDoublePropertyValue:
                        enumItem = enumDoublePropertyValue.Value;
                        break;
                    case IEnumBoolPropertyValue enumBoolPropertyValue:
                        enumItem = enumBoolPropertyValue.Value;
                        break;
                    case IEnumStringPropertyValue enumStringPropertyValue:
                        enumItem = enumStringPropertyValue.Value;
                        break;
                    case null:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(property.Value));
                }

                // A null item and an item with a null Description both fall back to the third
                // argument. Example: an item whose Description is a text gives that text; an item
                // with no description gives enumValue.
                args.Result = enumItem?.Description ?? enumValue;
                return;
            }
            args.Result = enumValue;
        }
    }
}
