/*
 * Holds a plain enum property value as a single string with no description, wrapped in
 * EnumItemData. Byte conversion, comparison and equality are delegated to EnumValueTools.
 */
using System;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.EnumValue;
using Polynom.Values;

namespace Welletec.Polynom.Api.Objects;

internal class EnumPropertyValueData : PropertyValueData, IEnumPropertyValueData, IEnumValue,
    IEquatable<IEnumPropertyValueData>
{
    public EnumPropertyValueData(IPropertyDefinition propertyDefinition, string value)
        : base(propertyDefinition, PropertyType.Enum)
    {
        EnumItemData = new EnumItemData { Value = value };
    }

    internal EnumItemData EnumItemData { get; }

    public string Value => EnumItemData.Value;

    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return EnumValueTools.GetBytes(this);
    }

    public EnumItem Item => new(Value);

    public bool Equals(IEnumPropertyValueData other)
    {
        return EqualData(this, other);
    }

    protected override int InnerCompare(IPropertyValueData other)
    {
        // Hard cast: comparing with a value that is not an IEnumValue throws InvalidCastException
        // instead of passing null.
        return EnumValueTools.Compare(this, (IEnumValue)other);
    }

    internal static bool EqualData(IEnumPropertyValueData lhsData, IEnumPropertyValueData rhsData)
    {
        // Either side being null yields false before the helper runs, so two nulls do not count as
        // equal.
        return lhsData != null && rhsData != null && EnumValueTools.Equal((IEnumValue)lhsData, (IEnumValue)rhsData);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as IEnumPropertyValueData);
    }

    public override int GetHashCode()
    {
        // A null string hashes to 0.
        return Value?.GetHashCode() ?? 0;
    }
}
