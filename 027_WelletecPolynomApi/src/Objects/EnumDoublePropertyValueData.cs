/*
 * Holds a property value that pairs a double with a description, kept in EnumDoubleItemData and
 * exposed as an item. Byte conversion, equality and ordering are delegated to
 * EnumDoubleValueTools, each receiving this object through the IEnumDoubleValue shape.
 * Equals(object) narrows to the description-enum interface first, then the typed Equals does the
 * real check.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api.Objects;

internal class EnumDoublePropertyValueData : EnumWithDescriptionPropertyValueData, IEnumDoublePropertyValueData
{
    public EnumDoublePropertyValueData(IPropertyDefinition propertyDefinition, double value, string description)
        : base(propertyDefinition, PropertyType.EnumDouble)
    {
        EnumDoubleItemData = new EnumDoubleItemData { Value = value, Description = description };
    }

    internal EnumDoubleItemData EnumDoubleItemData { get; }
    /// <summary>
    /// Always false, even if the stored description is null.
    /// </summary>
    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return EnumDoubleValueTools.GetBytes(this);
    }

    /// <summary>
    /// The public Value, the explicit Value and the explicit Item all route to Item, which creates
    /// a fresh EnumDoubleItem from the stored pair each time it is read.
    /// </summary>
    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value => Item;
    Common.Values.EnumWithDescription.Double.IEnumDoubleItem IEnumDoublePropertyValueData.Value => Item;
    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.Double.IEnumDoubleItem Item => new Common.Values.EnumWithDescription.Double.EnumDoubleItem(EnumDoubleItemData.Value, EnumDoubleItemData.Description);

    protected override int InnerCompare(IPropertyValueData other)
    {
        // The as-cast turns a non-double enum value into null for the helper instead of an
        // exception.
        return EnumDoubleValueTools.Compare(this, other as IEnumDoubleValue);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as IEnumWithDescriptionPropertyValueData);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override bool Equals(IEnumWithDescriptionPropertyValueData other)
    {
        return EnumDoubleValueTools.Equal(this, other as IEnumDoubleValue);
    }

    public override int CompareTo(IEnumWithDescriptionPropertyValueData other)
    {
        return EnumDoubleValueTools.Compare(this, other as IEnumDoubleValue);
    }
}
