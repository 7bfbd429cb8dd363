/*
 * Proxies a scope item that exposes its owning property owner and a read-only managed collection
 * of its properties, both obtained through ApiObject base helpers keyed by metadata entries.
 * SetValue lets incoming data fill the owner field by metadata index.
 */
using System;

using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal class PropertyOwnerScopeItem : ApiObject, IPropertyOwnerScopeItem
    {
        public PropertyOwnerScopeItem(ApiObjectMeta apiObjectMeta, Int32 objectId)
			:base(apiObjectMeta, objectId)
		{}

        private IPropertyOwner _propertyOwner;
        public IPropertyOwner PropertyOwner
        {
            get
            {
                return RequestData(Meta.PropertyOwnerScopeItem.PropertyOwner, ref _propertyOwner);
            }
        }
        private ManagedApiCollection _properties;
        public IApiReadOnlyCollection<IProperty> Properties
        {
            get
            {
                return EnsureManagedCollection<IProperty>(Meta.PropertyOwnerScopeItem.Properties, ref _properties);
            }
        }
        /// <summary>
        /// The base class gets the first chance to claim the index. Only when it declines is the
        /// PropertyOwner entry checked. False tells the caller that neither level recognised the
        /// index.
        /// </summary>
        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.PropertyOwnerScopeItem.PropertyOwner.Match(index))
            {
                this._propertyOwner = (IPropertyOwner)value;
                return true;
            }

            return false;
        }
    }
}
