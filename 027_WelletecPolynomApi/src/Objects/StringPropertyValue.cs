/*
 * Holds a string property value on the client. IsNull and Value are read through RequestData and
 * filled only by SetValue. The value is turned into value data, bytes or a comparison through
 * StringPropertyValueData and StringValueTools. Both the typed and the data-level equality go
 * through StringPropertyValueData.EqualData.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.String;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Строковое значение свойства.
    /// </summary>
    internal class StringPropertyValue : PropertyValue, IStringPropertyValue, IEquatable<StringPropertyValue>
    {
        private bool _isNull;
        private string _value;

        public StringPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Определяет, является ли значение свойства неопределенным.
        /// </summary>
        public override bool IsNull
        {
            get
            {
                return RequestData(Meta.StringPropertyValue.IsNull, ref _isNull);
            }
        }

        /// <summary>
        /// Значение.
        /// </summary>
        public string Value
        {
            get
            {
                return RequestData(Meta.StringPropertyValue.Value, ref _value);
            }
        }

        public override IPropertyValueData ToValueData()
        {
            // Reads Value through the property, so the data object gets the string RequestData
            // returns, paired with the inherited Definition.
            return new StringPropertyValueData(Definition, Value);
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.StringPropertyValue.IsNull.Match(index))
            {
                _isNull = (bool)value;
                return true;
            }
            if (Meta.StringPropertyValue.Value.Match(index))
            {
                _value = (string)value;
                return true;
            }
            return false;
        }

        public bool Equals(StringPropertyValue other)
        {
            // A null other gives false without calling EqualData.
            return other != null && StringPropertyValueData.EqualData(this, other);
        }

        public override byte[] ToBytes()
        {
            return StringValueTools.GetBytes(this);
        }

        #region IComparer methods
        protected override bool InnerEquals(IPropertyValueData other)
        {
            // The as cast hands null to EqualData when other is not string value data.
            return StringPropertyValueData.EqualData(this, other as IStringPropertyValueData);
        }

        protected override int InnerCompare(object other)
        {
            // Throws InvalidCastException if other is not an IStringValue.
            return StringValueTools.Compare(this, (IStringValue)other);
        }
        #endregion IComparer methods
    }
}
