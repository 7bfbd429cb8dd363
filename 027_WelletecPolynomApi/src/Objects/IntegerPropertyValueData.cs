/*
 * Wraps an int as a property value that is never null. Byte conversion, equality and ordering go
 * to IntegerValueTools, and the hash is the int's own.
 */
using Welletec.Polynom.Common.Values.Integer;

namespace Welletec.Polynom.Api.Objects;

internal class IntegerPropertyValueData : PropertyValueData, IIntegerPropertyValueData
{
    public IntegerPropertyValueData(IPropertyDefinition propertyDefinition, int value) : base(propertyDefinition,
        PropertyType.Integer)
    {
        Value = value;
    }

    public bool Equals(IIntegerPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    public int Value { get; }

    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return IntegerValueTools.GetBytes(this);
    }

    #endregion

    /// <summary>
    /// The cast throws InvalidCastException if other does not implement IIntegerValue, so only
    /// integer values should be compared here.
    /// </summary>
    protected override int InnerCompare(IPropertyValueData other)
    {
        return IntegerValueTools.Compare(this, (IIntegerValue) other);
    }

    #region override members

    /// <summary>
    /// Anything that is not an IIntegerPropertyValueData turns into null through as and compares
    /// unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return Equals(obj as IIntegerPropertyValueData);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    #endregion

    #region methods

    /// <summary>
    /// Returns false if either side is null, both null included.
    /// </summary>
    internal static bool EqualData(IIntegerPropertyValueData lhsData, IIntegerPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && IntegerValueTools.Equal(lhsData, rhsData);
    }

    #endregion
}
