/*
 * Represents one double entry of an enum-with-description list. Its Value getter goes through
 * RequestData and its setter through SendData, both given the _value field by reference. SetValue
 * and GetValue give index-based access to that field after the base class has checked the index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal partial class EnumDoubleItem : EnumWithDescriptionItem, IEnumDoubleItem
    {
        private Double _value;

        public EnumDoubleItem(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, Int32 objectId) : base(apiObjectMeta, objectId)
        {
        }
        
        public Double Value
        {
            get
            {
                return RequestData(Meta.EnumDoubleItem.Value, ref _value);
            }
            set
            {
                SendData(Meta.EnumDoubleItem.Value, ref _value, value);
            }
        }
        /// <summary>
        /// Only an index the base class does not claim and that matches Meta.EnumDoubleItem.Value
        /// is stored here. False reports it as unhandled, and GetValue below keeps the same order.
        /// </summary>
        protected override bool SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumDoubleItem.Value.Match(index))
            {
                this._value = (Double) value;
                return true;
            }

            return false;
        }

        protected override bool GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EnumDoubleItem.Value.Match(index))
            {
                value = this._value;
                return true;
            }

            return false;
        }
    }
}
