/*
 * Represents one integer entry of an enum-with-description list. Value reads through RequestData
 * and writes through SendData, each given the _value field by reference. SetValue and GetValue
 * reach that field by index once the base class has declined the index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal partial class EnumIntItem : EnumWithDescriptionItem, IEnumIntItem
    {
        private Int32 _value;

        public EnumIntItem(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }
        
        public Int32 Value
        {
            get
            {
                return RequestData(Meta.EnumIntItem.Value, ref _value);
            }
            set
            {
                SendData(Meta.EnumIntItem.Value, ref _value, value);
            }
        }
        protected override bool SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumIntItem.Value.Match(index))
            {
                this._value = (Int32) value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the raw field boxed as Int32 without calling RequestData. A base member wins
        /// when an index matches both levels.
        /// </summary>
        protected override bool GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EnumIntItem.Value.Match(index))
            {
                value = this._value;
                return true;
            }

            return false;
        }
    }
}
