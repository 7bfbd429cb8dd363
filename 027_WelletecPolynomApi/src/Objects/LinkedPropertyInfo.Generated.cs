/*
 * Proxies a record pairing a link definition end with a linkable item. Getters use RequestData,
 * the item's setter uses SendData, and SetValue/GetValue move the same backing fields by byte
 * index once the base class declines.
 */
namespace Welletec.Polynom.Api.Objects
{
    using Welletec.Polynom.Api.Metadata.Meta;
    
    internal class LinkedPropertyInfo : ApiObject, ILinkedPropertyInfo
    {
        private ILinkDefinitionEnd _linkDefinitionEnd;
        private ILinkable _linkableItem;
        public LinkedPropertyInfo(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) 
                : base(apiObjectMeta, objectId)
        {
        }
        
        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get
            {
                return this.RequestData<ILinkDefinitionEnd>(Meta.LinkedPropertyInfo.LinkDefinitionEnd, ref _linkDefinitionEnd);
            }
        }
        
        public ILinkable LinkableItem
        {
            get
            {
                return this.RequestData<ILinkable>(Meta.LinkedPropertyInfo.LinkableItem, ref _linkableItem);
            }
            set
            {
                this.SendData<ILinkable>(Meta.LinkedPropertyInfo.LinkableItem, ref _linkableItem, value);
            }
        }
        
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            if ((Meta.LinkedPropertyInfo.LinkDefinitionEnd.Match(index)))
            {
                this._linkDefinitionEnd = ((ILinkDefinitionEnd)(value));
                return true;
            }
            if ((Meta.LinkedPropertyInfo.LinkableItem.Match(index)))
            {
                this._linkableItem = ((ILinkable)(value));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Only LinkableItem is reported here; LinkDefinitionEnd, which has no setter, returns
        /// false after the base call.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            if ((Meta.LinkedPropertyInfo.LinkableItem.Match(index)))
            {
                // The stored item passes through GetStrongApiEntity before it is returned, instead
                // of the raw field being handed out.
                value = this.GetStrongApiEntity(this._linkableItem);
                return true;
            }
            return false;
        }
    }
}
