/*
 * Enumeration item that carries a string Value on top of the Description inherited from
 * EnumWithDescriptionItem. Reads go through RequestData and writes through SendData. SetValue and
 * GetValue use the same backing field when values are moved by meta index.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api.Objects
{
    internal class EnumStringItem : EnumWithDescriptionItem, IEnumStringItem
    {
        public EnumStringItem(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        private string _value;
        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get { return RequestData(Meta.EnumStringItem.Value, ref _value); }
            set { SendData(Meta.EnumStringItem.Value, ref _value, value); }
        }

        protected override bool SetValue(byte index, object value)
        {
            // The base chain handles Description and earlier members first, so a Description index
            // never reaches the Value check.
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumStringItem.Value.Match(index))
            {
                _value = (string) value;
                return true;
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            // When false is returned, the out value is whatever the base call left, which marks an
            // index this class does not own.
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EnumStringItem.Value.Match(index))
            {
                value = _value;
                return true;
            }
            return false;
        }
    }
}
