/*
 * Adds a Description string to a row property definition item; it is read through RequestData and
 * written through SendData. SetValue and GetValue fill or read the same backing field when the
 * index matches the Description meta member, after the base class has had the first chance at the
 * index. EnumStringItem extends this chain with its Value.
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
    internal class EnumWithDescriptionItem : RowPropertyDefinitionItem, IEnumWithDescriptionItem
    {
        public EnumWithDescriptionItem(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        {
        }

        private string _description;
        /// <summary>
        /// Описание значения
        /// </summary>
        public string Description
        {
            get { return RequestData(Meta.EnumWithDescriptionItem.Description, ref _description); }
            set { SendData(Meta.EnumWithDescriptionItem.Description, ref _description, value); }
        }

        protected override bool SetValue(byte index, object value)
        {
            // Order matters here: base indices are matched before Description, and false is
            // returned only when neither claims the index.
            if (base.SetValue(index, value))
                return true;

            if (Meta.EnumWithDescriptionItem.Description.Match(index))
            {
                _description = (string) value;
                return true;
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // For an unmatched index the out parameter keeps whatever the base call left in it.
            if (Meta.EnumWithDescriptionItem.Description.Match(index))
            {
                value = _description;
                return true;
            }
            return false;
        }
    }
}
