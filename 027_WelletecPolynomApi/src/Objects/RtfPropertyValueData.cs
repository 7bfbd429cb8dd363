/*
 * Holds a string converted with RtfValueTools.ToRtf at construction and offers a plain-text view
 * rebuilt on each read. Bytes, equality and ordering go to RtfValueTools.
 */
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Objects;

internal class RtfPropertyValueData : PropertyValueData, IRtfPropertyValueData
{
    public RtfPropertyValueData(IPropertyDefinition propertyDefinition, string value) : base(propertyDefinition,
        PropertyType.Rtf)
    {
        Value = RtfValueTools.ToRtf(value);
    }

    public bool Equals(IRtfPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    public string Value { get; }

    public override bool IsNull => Value == null;

    #endregion

    #region methods

    public string ToPlainText()
    {
        return PlainText;
    }

    public override byte[] ToBytes()
    {
        return RtfValueTools.GetBytes(this);
    }

    /// <summary>
    /// Converted again from Value on every access, and ToPlainText simply returns this.
    /// </summary>
    public string PlainText => RtfValueTools.ToPlainText(Value);

    /// <summary>
    /// The cast throws InvalidCastException if other does not implement IRtfValue.
    /// </summary>
    protected override int InnerCompare(IPropertyValueData other)
    {
        return RtfValueTools.Compare(this, (IRtfValue) other);

    }
    internal static bool EqualData(IRtfPropertyValueData lhsData, IRtfPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && RtfValueTools.Equal(lhsData, rhsData);
    }

    #endregion

    #region override members

    public override bool Equals(object obj)
    {
        return Equals(obj as IRtfPropertyValueData);
    }

    /// <summary>
    /// Hash of the stored RTF text, or 0 when it is null.
    /// </summary>
    public override int GetHashCode()
    {
        return Value?.GetHashCode() ?? 0;
    }

    #endregion
}
