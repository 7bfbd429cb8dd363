/*
 * Base for byte-array property values. The size and an FNV-1a hash are fixed once at construction,
 * and bytes, equality and ordering go to RawValueTools.
 */
using Welletec.Polynom.Common.Values.Raw;

namespace Welletec.Polynom.Api.Objects;

internal abstract class RawPropertyValueData : PropertyValueData, IRawPropertyValueData
{
    #region fields

    private readonly int _hash;

    #endregion

    #region constructors

    protected RawPropertyValueData(IPropertyDefinition propertyDefinition, PropertyType type, byte[] value) :
        base(propertyDefinition, type)
    {
        Value = value;
        // A null array gives Size 0, so IsEmpty is true for both null and zero-length input.
        Size = Value?.Length ?? 0;
        // Computed once from the bytes given, so the array must not change afterwards if the hash
        // is to match its contents.
        _hash = Common.Hashes.Fnv1A.ComputeHash32(Value);
    }

    #endregion

    public bool Equals(IRawPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    public byte[] Value { get; private set; }

    public bool IsEmpty => Size == 0;

    /// <summary>
    /// Drops only the reference to the bytes; Size and the cached hash keep their constructed
    /// values.
    /// </summary>
    public void Dispose()
    {
        Value = null;
    }

    public override byte[] ToBytes()
    {
        return RawValueTools.GetBytes(this);
    }

    #endregion

    public int Size { get; }

    #region methods

    internal static bool EqualData(IRawPropertyValueData lhsData, IRawPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && RawValueTools.Equal(lhsData, rhsData);
    }

    #endregion

    public override bool Equals(object obj)
    {
        return Equals(obj as IRawPropertyValueData);
    }

    public override int GetHashCode()
    {
        return _hash;
    }

    protected override int InnerCompare(IPropertyValueData other)
    {
        return RawValueTools.Compare(this, (IRawValue) other);
    }
}
