/*
 * Client-side proxy for a stored rich-text value: its null flag and RTF text are fetched through
 * RequestData. The plain-text, byte and comparison helpers delegate to RtfValueTools, and equality
 * delegates to RtfPropertyValueData.EqualData. The fields are written only by SetValue, since the
 * class has no setters.
 */
using System;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Objects
{
    internal class RtfPropertyValue : PropertyValue, IRtfPropertyValue, IEquatable<RtfPropertyValue>
    {
        private bool _isNull;
        private string _value;

        public RtfPropertyValue(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public override bool IsNull
        {
            get
            {
                return RequestData(Meta.Meta.RtfPropertyValue.IsNull, ref _isNull);
            }
        }

        public string Value
        {
            get
            {
                return RequestData(Meta.Meta.RtfPropertyValue.Value, ref _value);
            }
        }

        public string ToPlainText()
        {
            return RtfValueTools.ToPlainText(Value);
        }

        public override IPropertyValueData ToValueData()
        {
            // Copies the current text into fresh value data tied to the same definition; reading
            // Value goes through RequestData.
            return new RtfPropertyValueData(Definition, Value);
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.RtfPropertyValue.IsNull.Match(index))
            {
                _isNull = (bool) value;
                return true;
            }

            if (Meta.Meta.RtfPropertyValue.Value.Match(index))
            {
                _value = (string) value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null argument gives false before EqualData is reached.
        /// </summary>
        public bool Equals(RtfPropertyValue? other) => other is not null && RtfPropertyValueData.EqualData(this, other);

        public override byte[] ToBytes() => RtfValueTools.GetBytes(this);

        /// <summary>
        /// Recomputed on every access, the same as ToPlainText.
        /// </summary>
        public string PlainText => RtfValueTools.ToPlainText(Value);

        /// <summary>
        /// The as-cast turns value data of another kind into null before EqualData sees it.
        /// </summary>
        protected override bool InnerEquals(IPropertyValueData? other) => RtfPropertyValueData.EqualData(this, other as IRtfPropertyValueData);

        /// <summary>
        /// Unlike InnerEquals, this uses a hard cast, so a non-null argument that is not IRtfValue
        /// throws InvalidCastException.
        /// </summary>
        protected override int InnerCompare(object other) => RtfValueTools.Compare(this, (IRtfValue?) other);
    }
}
