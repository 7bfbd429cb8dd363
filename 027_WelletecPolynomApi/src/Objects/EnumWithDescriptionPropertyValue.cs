/*
 * Abstract enumeration-with-description value whose Value simply exposes the ValueCommon that a
 * subclass supplies. IsNull is read from the server through RequestData rather than derived from
 * the item.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class EnumWithDescriptionPropertyValue : PropertyValue,
        IEnumWithDescriptionPropertyValue
    {
        protected EnumWithDescriptionPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        public Common.Values.EnumWithDescription.IEnumWithDescriptionItem Value
        {
            get { return ValueCommon; }
        }

        /// <summary>
        /// Subclasses decide how the item is produced; Value adds nothing on top of it.
        /// </summary>
        public abstract Common.Values.EnumWithDescription.IEnumWithDescriptionItem ValueCommon { get; }

        private bool _isNull;
        public override bool IsNull
        {
            get { return RequestData(Meta.EnumWithDescriptionPropertyValue.IsNull, ref _isNull); }
        }

        protected override bool SetValue(byte index, object value)
        {
            // IsNull is set from an incoming index only after the base has declined that index;
            // the cast throws if the value is not a bool.
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumWithDescriptionPropertyValue.IsNull.Match(index))
            {
                _isNull = (bool) value;
                return true;
            }
            return false;
        }
    }
}
