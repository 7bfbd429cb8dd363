/*
 * Exposes an enum-with-description property value whose item is an IEnumStringItem. The item is
 * cached in _value, which is filled either by RequestData when Value is read or by SetValue when
 * an incoming index matches the Value meta entry. Value, Item, ValueCommon and the explicit
 * interface members all return that same item. Serialization, equality and comparison are handed
 * to EnumStringValueTools, which treats this object as an IEnumStringValue.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using System.Text;

namespace Welletec.Polynom.Api.Objects
{
    internal class EnumStringPropertyValue : EnumWithDescriptionPropertyValue, IEnumStringPropertyValue
    {
        private IEnumStringItem _value;

        public EnumStringPropertyValue(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }


        Common.Values.EnumWithDescription.String.IEnumStringItem IEnumStringPropertyValueData.Value => this.Value;

        public IEnumStringItem Value => this.RequestData(Meta.EnumStringPropertyValue.Value, ref this._value);
        public override IPropertyValueData ToValueData()
        {
            // The null-conditional reads turn a missing item into a null value and a null
            // description instead of throwing. Each read of Value goes through RequestData again.
            return new EnumStringPropertyValueData(this.Definition, this.Value?.Value, this.Value?.Description);
        }
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the first chance at the index. The Value entry is checked only
            // if the base declines, and returning false tells the caller that no field here
            // matched.
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumStringPropertyValue.Value.Match(index))
            {
                this._value = (IEnumStringItem)value;
                return true;
            }
            return false;
        }

        public override Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon => this.Value;
        public override byte[] ToBytes()
        {
            return EnumStringValueTools.GetBytes((IEnumStringValue)this);
        }

        Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => this.Item;
        public Common.Values.EnumWithDescription.String.IEnumStringItem Item => this.Value;

        public bool Equals( EnumStringPropertyValue other)
        {
            return EnumStringValueTools.Equal(this, other);
        }
        protected override bool InnerEquals(IPropertyValueData other)
        {
            // The direct cast throws InvalidCastException when other does not implement
            // IEnumStringValue.
            return EnumStringValueTools.Equal(this, (IEnumStringValue)other);
        }
        protected override int InnerCompare(object other)
        {
            return EnumStringValueTools.Compare(this, (IEnumStringValue)other);
        }
    }
}
