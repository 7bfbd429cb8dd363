/*
 * Wraps a Guid as a property value that is never null. Byte conversion, equality and ordering go
 * to GuidValueTools, and the hash is taken from the Guid itself.
 */
namespace Welletec.Polynom.Api.Objects;

internal class GuidPropertyValueData : PropertyValueData, IGuidPropertyValueData
{
    public GuidPropertyValueData(IPropertyDefinition propertyDefinition, Guid value) : base(propertyDefinition, PropertyType.Guid)
    {
        Value = value;
    }

    public bool Equals(IGuidPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    public Guid Value { get; }

    public override bool IsNull => false;

    public override byte[] ToBytes()
    {
        return Common.Values.Guid.GuidValueTools.GetBytes(this);
    }

    #endregion

    #region methods

    /// <summary>
    /// Returns false when either side is null, including when both are, so comparing with null is
    /// always unequal.
    /// </summary>
    internal static bool EqualData(IGuidPropertyValueData lhsData, IGuidPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && Common.Values.Guid.GuidValueTools.Equal(lhsData, rhsData);
    }

    /// <summary>
    /// The cast throws InvalidCastException when other does not implement IGuidValue, so only Guid
    /// values should reach CompareTo.
    /// </summary>
    protected override int InnerCompare(IPropertyValueData other)
    {
        return Common.Values.Guid.GuidValueTools.Compare(this, (Common.Values.Guid.IGuidValue) other);
    }

    #endregion

    #region override members

    /// <summary>
    /// An object of any other type becomes null through as, and EqualData then answers false.
    /// </summary>
    public override bool Equals(object obj)
    {
        return Equals(obj as IGuidPropertyValueData);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    #endregion
}
