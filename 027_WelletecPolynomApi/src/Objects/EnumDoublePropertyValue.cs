/*
 * Holds an enum-with-description property value whose item carries a double, for the API object
 * given by its meta and object id. Value and Item share one meta entry and backing field. SetValue
 * fills that field when an index matches the entry. Export, byte encoding, equality and ordering
 * are all handed to EnumDoubleValueTools.
 */
using System.Text;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api.Objects;

internal class EnumDoublePropertyValue : EnumWithDescriptionPropertyValue, IEnumDoublePropertyValue
{
    public EnumDoublePropertyValue(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    {
    }

    Common.Values.EnumWithDescription.Double.IEnumDoubleItem IEnumDoublePropertyValueData.Value => Value;

    public IEnumDoubleItem Value => this.RequestData(Metadata.Meta.Meta.EnumDoublePropertyValue.Value, ref _value);

    public override IPropertyValueData ToValueData()
    {
        // With no item, the exported data record gets 0 and a null description.
        return new EnumDoublePropertyValueData(Definition, Value?.Value ?? 0, ((IEnumWithDescriptionItem)Value)?.Description);
    }

    protected override bool SetValue(byte index, object value)
    {
        // Base indices are tried first, so only unmatched indices reach the item check; false
        // means neither level claimed the index.
        if (base.SetValue(index, value)) return true;
        if (Metadata.Meta.Meta.EnumDoublePropertyValue.Value.Match(index))
        {
            // A null value is stored as is; a non-null object that is not an IEnumDoubleItem makes
            // the cast throw.
            _value = (IEnumDoubleItem)value;
            return true;
        }
        return false;
    }

    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon => Value;

    public override byte[] ToBytes()
    {
        return EnumDoubleValueTools.GetBytes(this);
    }

    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.Double.IEnumDoubleItem Item => this.RequestData(Metadata.Meta.Meta.EnumDoublePropertyValue.Value, ref _value);

    private IEnumDoubleItem _value;

    public bool Equals(EnumDoublePropertyValue other)
    {
        return EnumDoubleValueTools.Equal(this, other);
    }

    protected override bool InnerEquals(IPropertyValueData other)
    {
        return EnumDoubleValueTools.Equal(this, (IEnumDoubleValue)other);
    }

    /// <summary>
    /// Other must implement IEnumDoubleValue, the same as in InnerEquals, or the cast throws.
    /// </summary>
    protected override int InnerCompare(object other)
    {
        return EnumDoubleValueTools.Compare(this, (IEnumDoubleValue)other);
    }
}
