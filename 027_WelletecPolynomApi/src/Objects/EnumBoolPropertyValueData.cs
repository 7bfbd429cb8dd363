/*
 * Holds a property value that pairs a bool with a description, stored in EnumBoolItemData and
 * exposed as an item. Serialization, equality and ordering are all handed to EnumBoolValueTools,
 * so this type mainly adapts itself to the IEnumBoolValue shape those helpers take. Equals(object)
 * and CompareTo reach the helper through the same interface cast as InnerCompare.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api.Objects;

internal class EnumBoolPropertyValueData : EnumWithDescriptionPropertyValueData, IEnumBoolPropertyValueData
{
    public EnumBoolPropertyValueData(IPropertyDefinition propertyDefinition, bool value, string description)
        : base(propertyDefinition, PropertyType.EnumBool)
    {
        EnumBoolItemData = new EnumBoolItemData { Description = description, Value = value };
    }

    internal EnumBoolItemData EnumBoolItemData { get; }
    /// <summary>
    /// Reported as not null whatever the stored value and description are.
    /// </summary>
    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return EnumBoolValueTools.GetBytes(this);
    }

    /// <summary>
    /// All three item views, public and explicit, return Item, and Item builds a new EnumBoolItem
    /// from the stored data on every read.
    /// </summary>
    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value => Item;
    Common.Values.EnumWithDescription.Bool.IEnumBoolItem IEnumBoolPropertyValueData.Value => Item;
    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.Bool.IEnumBoolItem Item => new Common.Values.EnumWithDescription.Bool.EnumBoolItem(EnumBoolItemData.Value, EnumBoolItemData.Description);

    protected override int InnerCompare(IPropertyValueData other)
    {
        // A value that is not an IEnumBoolValue reaches the helper as null rather than throwing.
        return EnumBoolValueTools.Compare(this, other as IEnumBoolValue);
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
        return EnumBoolValueTools.Equal(this, other as IEnumBoolValue);
    }

    public override int CompareTo(IEnumWithDescriptionPropertyValueData other)
    {
        return EnumBoolValueTools.Compare(this, other as IEnumBoolValue);
    }
}
