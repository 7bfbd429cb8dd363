/*
 * Common base for enum values that carry a description. Each subclass supplies its item through
 * Value and decides equality and ordering; the shown subclasses pass both to their own value
 * helper.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api.Objects;

internal abstract class EnumWithDescriptionPropertyValueData : PropertyValueData,
    IEnumWithDescriptionPropertyValueData
{
    protected EnumWithDescriptionPropertyValueData(IPropertyDefinition propertyDefinition, PropertyType type)
        : base(propertyDefinition, type)
    {
    }

    public abstract int CompareTo(IEnumWithDescriptionPropertyValueData other);

    public abstract Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value { get; }
    public abstract bool Equals(IEnumWithDescriptionPropertyValueData other);
}
