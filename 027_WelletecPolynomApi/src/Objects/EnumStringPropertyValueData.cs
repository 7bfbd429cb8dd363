/*
 * Holds a property value that pairs a string with a description, kept in EnumStringItemData and
 * exposed as an item. EnumStringValueTools does the byte conversion, equality and ordering, taking
 * this object as an IEnumStringValue. Equals(object) narrows to the description-enum interface and
 * defers to the typed Equals.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Api.Objects;

internal class EnumStringPropertyValueData : EnumWithDescriptionPropertyValueData, IEnumStringPropertyValueData
{
    public EnumStringPropertyValueData(IPropertyDefinition propertyDefinition, string value, string description)
        : base(propertyDefinition, PropertyType.EnumString)
    {
        EnumStringItemData = new EnumStringItemData { Description = description, Value = value };
    }

    internal EnumStringItemData EnumStringItemData { get; }
    /// <summary>
    /// False even when both the value string and the description are null.
    /// </summary>
    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return EnumStringValueTools.GetBytes(this);
    }

    /// <summary>
    /// The public Value and both explicit views return Item, which builds a new EnumStringItem from
    /// the stored strings on every read.
    /// </summary>
    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value => Item;
    Common.Values.EnumWithDescription.String.IEnumStringItem IEnumStringPropertyValueData.Value => Item;
    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.String.IEnumStringItem Item => new Common.Values.EnumWithDescription.String.EnumStringItem(EnumStringItemData.Value, EnumStringItemData.Description);

    protected override int InnerCompare(IPropertyValueData other)
    {
        // A value that is not an IEnumStringValue reaches the helper as null through the as-cast.
        return EnumStringValueTools.Compare(this, other as IEnumStringValue);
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
        return EnumStringValueTools.Equal(this, other as IEnumStringValue);
    }

    public override int CompareTo(IEnumWithDescriptionPropertyValueData other)
    {
        return EnumStringValueTools.Compare(this, other as IEnumStringValue);
    }
}
