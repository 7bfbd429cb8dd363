/*
 * Abstract base for one item of a row property definition. It exposes a writable position and a
 * read-only identifier. Position goes through RequestData and SendData. The identifier goes only
 * through RequestData, using the id interface member resolved against the item metadata. SetValue
 * routes member indexes to the two fields after the base class declines them.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class RowPropertyDefinitionItem : ApiObject, IRowPropertyDefinitionItem
    {
        private int _position;
        private Guid _id;

        protected RowPropertyDefinitionItem(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public int Position
        {
            get
            {
                return RequestData(Meta.Meta.RowPropertyDefinitionItem.Position, ref _position);
            }
            set
            {
                SendData(Meta.Meta.RowPropertyDefinitionItem.Position, ref _position, value);
            }
        }

        public Guid Id
        {
            get
            {
                // There is no setter, so the id can arrive only through SetValue.
                return RequestData(Meta.Meta.RowPropertyDefinitionItem, Meta.Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }

        /// <summary>
        /// Virtual: a derived item can replace this deletion, which by default calls DeleteThis.
        /// </summary>
        public virtual void Delete()
        {
            DeleteThis();
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.RowPropertyDefinitionItem.Position.Match(index))
            {
                _position = (int) value;
                return true;
            }

            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.RowPropertyDefinitionItem, index))
            {
                _id = (Guid) value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Answers only for Position; an Id index falls through to false here.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.Meta.RowPropertyDefinitionItem.Position.Match(index))
            {
                value = _position;
                return true;
            }

            return false;
        }
    }
}
