/*
 * Exposes a property value whose current item is a boolean enum entry with a description. The item
 * lives in _value. The Value getter passes that field by reference to RequestData, and SetValue
 * fills it when an incoming index matches the Value member. Value data, bytes, equality and
 * comparison are all produced from that item, the last three through EnumBoolValueTools.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using System;
using System.Text;

namespace Welletec.Polynom.Api.Objects
{
    internal partial class EnumBoolPropertyValue : EnumWithDescriptionPropertyValue, IEnumBoolPropertyValue, IEquatable<EnumBoolPropertyValue>
    {
        private IEnumBoolItem _value;

        public EnumBoolPropertyValue(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }

/// <summary>
/// The interface path reads the same field through the public Value getter.
/// </summary>
Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolItem IEnumBoolPropertyValueData.Value
        {
            get
            {
                return  Value;
            }
        }

        public IEnumBoolItem Value
        {
            get
            {
                return RequestData(Meta.EnumBoolPropertyValue.Value, ref _value);
            }
        }

        /// <summary>
        /// A null item becomes false with a null description, giving data (Definition, false,
        /// null).
        /// </summary>
        public override IPropertyValueData ToValueData() => new EnumBoolPropertyValueData(Definition, Value?.Value ?? false, Value?.Description);

        /// <summary>
        /// The base class checks the index first. A false result means neither level owns the
        /// index.
        /// </summary>
        protected override bool SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumBoolPropertyValue.Value.Match(index))
            {
                _value = (IEnumBoolItem) value;
                return true;
            }

            return false;
        }

        public override Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon => Value;

        public override byte[] ToBytes()
        {
            return EnumBoolValueTools.GetBytes(this);
        }

        Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

public Common.Values.EnumWithDescription.Bool.IEnumBoolItem Item => Value;
        
        public bool Equals(EnumBoolPropertyValue other)
	    {
		    return EnumBoolValueTools.Equal(this, other);
        }

        /// <summary>
        /// other must implement IEnumBoolValue, otherwise the cast throws InvalidCastException.
        /// </summary>
        protected override bool InnerEquals(IPropertyValueData other)
        {
            return EnumBoolValueTools.Equal(this, (IEnumBoolValue) other);
        }

        protected override int InnerCompare(object other)
        {
            return EnumBoolValueTools.Compare(this, (IEnumBoolValue)other);
        }
    }
}
