/*
 * Holds an enum-with-description property value whose item carries an int, for the API object
 * given by its meta and object id. Value and Item read through the same meta entry and backing
 * field. SetValue stores the item when its index matches that entry. Byte encoding, equality and
 * comparison go through EnumIntValueTools.
 */
using System.Text;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api.Objects;

internal class EnumIntPropertyValue : EnumWithDescriptionPropertyValue, IEnumIntPropertyValue
{
    public EnumIntPropertyValue(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    {
    }

    Common.Values.EnumWithDescription.Int.IEnumIntItem IEnumIntPropertyValueData.Value => Value;

    public IEnumIntItem Value => this.RequestData(Metadata.Meta.Meta.EnumIntPropertyValue.Value, ref _value);

    public override IPropertyValueData ToValueData()
    {
        // A missing item yields value 0 and a null description in the exported data.
        return new EnumIntPropertyValueData(Definition, Value?.Value ?? 0, ((IEnumWithDescriptionItem)Value)?.Description);
    }

    protected override bool SetValue(byte index, object value)
    {
        // The base class claims its own indices first; returning false tells the caller the index
        // matched nothing here.
        if (base.SetValue(index, value)) return true;
        if (Metadata.Meta.Meta.EnumIntPropertyValue.Value.Match(index))
        {
            // Null passes through; any other object that is not an IEnumIntItem makes the cast
            // throw.
            _value = (IEnumIntItem)value;
            return true;
        }
        return false;
    }

    public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon => Value;

    public override byte[] ToBytes()
    {
        return EnumIntValueTools.GetBytes(this);
    }

    Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

    public Common.Values.EnumWithDescription.Int.IEnumIntItem Item => this.RequestData(Metadata.Meta.Meta.EnumIntPropertyValue.Value, ref _value);

    private IEnumIntItem _value;

    public bool Equals(EnumIntPropertyValue other)
    {
        return EnumIntValueTools.Equal(this, other);
    }

    protected override bool InnerEquals(IPropertyValueData other)
    {
        // Equality and comparison both require other to implement IEnumIntValue; otherwise the
        // cast throws.
        return EnumIntValueTools.Equal(this, (IEnumIntValue)other);
    }

    protected override int InnerCompare(object other)
    {
        return EnumIntValueTools.Compare(this, (IEnumIntValue)other);
    }
}
