/*
 * Represents an integer property value. Value is fetched through RequestData and cached in _value,
 * and SetValue lets the base class write that cache by index. Equality, conversion to bytes and
 * ordering are delegated to IntegerPropertyValueData and IntegerValueTools.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.Integer;

namespace Welletec.Polynom.Api.Objects
{
    internal class IntegerPropertyValue : PropertyValue, IIntegerPropertyValue, IEquatable<IntegerPropertyValue>
    {
        private int _value;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IntegerPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region IIntegerPropertyValue

        /// <summary>
        /// Gets the value of an integer property.
        /// </summary>
        public int Value
        {
            get { return RequestData(Meta.IntegerPropertyValue.Value, ref _value); }
        }

        #endregion

        #region Override parent class

        /// <summary>
        /// Converts the property value to the IPropertyValueData.
        /// </summary>
        /// <returns>The IPropertyValueData interface.</returns>
        public override IPropertyValueData ToValueData() => new IntegerPropertyValueData(Definition, Value);

        /// <summary>
        /// The base is tried first. An index matching Meta.IntegerPropertyValue.Value is unboxed
        /// with (int), so a boxed long or null throws.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if ((base.SetValue(index, value)))
                return true;

            if (Meta.IntegerPropertyValue.Value.Match(index))
            {
                _value = (int)value;
                return true;
            }

            return false;
        }

        #endregion

        public bool Equals(IntegerPropertyValue other)
        {
            if (other is null)
                return false;
            // A null other gives false; otherwise both values are compared by
            // IntegerPropertyValueData.EqualData.
            return IntegerPropertyValueData.EqualData(this, other);
        }

        public override byte[] ToBytes()
        {
            return IntegerValueTools.GetBytes(this);
        }

        protected override bool InnerEquals(IPropertyValueData other)
        {
            // The as cast passes null for data that is not IIntegerPropertyValueData, which leaves
            // EqualData to decide that case.
            return IntegerPropertyValueData.EqualData(this, other as IIntegerPropertyValueData);
        }

        protected override int InnerCompare(object other)
        {
            // The direct cast throws InvalidCastException when other is not an IIntegerValue.
            return IntegerValueTools.Compare(this, (IIntegerValue)other);
        }
    }
}
