/*
 * Holds one enumeration value as a string. The string is read through RequestData and is also
 * filled by SetValue when an incoming index matches the Value meta member. Equality, comparison
 * and byte encoding are handed to EnumPropertyValueData and EnumValueTools, so this object
 * compares like any other enum value data.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Api.Metadata.Meta;
using Polynom.Values;

namespace Welletec.Polynom.Api.Objects
{
    internal class EnumPropertyValue : PropertyValue, IEnumPropertyValue
    {
        public EnumPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        private string _value;
        public string Value
        {
            get { return RequestData(Meta.EnumPropertyValue.Value, ref _value); }
        }

        public override IPropertyValueData ToValueData()
        {
            return new EnumPropertyValueData(Definition, Value);
        }

        protected override bool SetValue(byte index, object value)
        {
            // Base members are tried first; only an index matching Value is taken here, and false
            // means the index belongs to neither.
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumPropertyValue.Value.Match(index))
            {
                _value = (string) value;
                return true;
            }
            return false;
        }

        public override byte[] ToBytes()
        {
            return EnumValueTools.GetBytes(this);
        }

        public EnumItem Item
        {
            get
            {
                if (Value == null)
                    return null;
                // A new EnumItem is built on every access, so two reads give distinct instances
                // with the same Value.
                return new EnumItem(Value);
            }
        }

        public bool Equals(EnumPropertyValue other)
        {
            return other != null && EnumPropertyValueData.EqualData(this, other);
        }

        protected override bool InnerEquals(IPropertyValueData other)
        {
            // Data that is not an IEnumPropertyValueData reaches EqualData as null.
            return EnumPropertyValueData.EqualData(this, other as IEnumPropertyValueData);
        }

        protected override int InnerCompare(object other)
        {
            // A comparand that is not an IEnumValue throws InvalidCastException.
            return EnumValueTools.Compare(this, (IEnumValue)other);
        }
    }
}
