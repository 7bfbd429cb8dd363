/*
 * Wraps a string as a property value that counts as null when the string is null. Bytes, equality
 * and ordering go to StringValueTools.
 */
using Welletec.Polynom.Common.Values.String;

namespace Welletec.Polynom.Api.Objects;

internal class StringPropertyValueData : PropertyValueData, IStringPropertyValueData
{
    public StringPropertyValueData(IPropertyDefinition propertyDefinition, string value) : base(
        propertyDefinition, PropertyType.String)
    {
        Value = value;
    }

    public bool Equals(IStringPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    public string Value { get; }

    public override bool IsNull => Value == null;

    public override byte[] ToBytes()
    {
        return StringValueTools.GetBytes(this);
    }

    #endregion

    #region methods

    /// <summary>
    /// Returns false if either side is null, both null included.
    /// </summary>
    internal static bool EqualData(IStringPropertyValueData lhsData, IStringPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && StringValueTools.Equal(lhsData, rhsData);
    }

    /// <summary>
    /// The cast throws InvalidCastException if other does not implement IStringValue.
    /// </summary>
    protected override int InnerCompare(IPropertyValueData other)
    {
        return StringValueTools.Compare(this, (IStringValue) other);
    }

    #endregion

    #region override members

    public override bool Equals(object obj)
    {
        return Equals(obj as IStringPropertyValueData);
    }

    /// <summary>
    /// Uses the string's own hash, or 0 for a null string.
    /// </summary>
    public override int GetHashCode()
    {
        return Value?.GetHashCode() ?? 0;
    }

    #endregion
}
