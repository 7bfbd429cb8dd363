/*
 * Holds a property value that pairs an int with a description, stored in EnumIntItemData and
 * exposed as an item. All byte conversion, equality and comparison work lives in
 * EnumIntValueTools, which receives this object as an IEnumIntValue. Equals(object) goes through
 * the description-enum interface and then through the typed Equals.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api.Objects;

internal class EnumIntPropertyValueData : EnumWithDescriptionPropertyValueData, IEnumIntPropertyValueData
{
    public EnumIntPropertyValueData(IPropertyDefinition propertyDefinition, int value, string description)
        : base(propertyDefinition, PropertyType.EnumInt)
    {
        EnumIntItemData = new EnumIntItemData { Value = value, Description = description };
    }

    internal EnumIntItemData EnumIntItemData { get; }
    /// <summary>
    /// Never reports null, regardless of the description.
    /// </summary>
    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return EnumIntValueTools.GetBytes(this);
    }

    /// <summary>
    /// These three views share Item, and every read of Item builds a new EnumIntItem from the
    /// stored value and description.
    /// </summary>
    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value => Item;
    Common.Values.EnumWithDescription.Int.IEnumIntItem IEnumIntPropertyValueData.Value => Item;
    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.Int.IEnumIntItem Item => new Common.Values.EnumWithDescription.Int.EnumIntItem(EnumIntItemData.Value, EnumIntItemData.Description);

    protected override int InnerCompare(IPropertyValueData other)
    {
        // Another kind of value becomes null through the as-cast and is passed on as such.
        return EnumIntValueTools.Compare(this, other as IEnumIntValue);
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
        return EnumIntValueTools.Equal(this, other as IEnumIntValue);
    }

    public override int CompareTo(IEnumWithDescriptionPropertyValueData other)
    {
        return EnumIntValueTools.Compare(this, other as IEnumIntValue);
    }
}
