/*
 * Exposes a wrapper property-owner scope item to API clients with one read-only member,
 * PropertyOwner, and one member collection, Properties. Every override asks ModelObjectImpl first
 * and handles only indexes the base left unhandled. A change the wrapper reports under the
 * PropertyOwner name is queued as a member event.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Common.Subscriptions;
using Wrapper = Welletec.Polynom.Wrapper;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Wrapper.Common;

#pragma warning disable IDE0032
#pragma warning disable IDE0072
#pragma warning disable IDE0047, IDE0004 // avoid inp.(Cast) on each line

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Property PropertyOwnerScopeItemImpl is an implementation of <see cref="IPropertyOwnerScopeItem"/>.
    /// </summary>
    internal class PropertyOwnerScopeItemImpl :
        ModelObjectImpl, IPropertyOwnerScopeItemImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор для создания PropertyOwnerScopeItem.
        /// </summary>
        internal PropertyOwnerScopeItemImpl(ObjectManager objectManager, IPropertyOwnerScopeItem fullMdmPropertyOwnerScopeItem) : base(objectManager, Meta.PropertyOwnerScopeItem, fullMdmPropertyOwnerScopeItem, true)
        {
            // Stored under its IPropertyOwnerScopeItem type so the members below reach
            // PropertyOwner and Properties directly.
            PropertyOwnerScopeItem = fullMdmPropertyOwnerScopeItem;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Underlying wrapper FullMdm object (implementation of <see cref="IPropertyOwnerScopeItem"/>):
        /// </summary>
        public IPropertyOwnerScopeItem PropertyOwnerScopeItem { get; }
        #endregion

        #region Get Methods

        /// <summary>
        /// Builds a collection object when a client asks for the Properties member under
        /// collectionId. The collection has this object as its owner and uses the wrapper's
        /// Properties and the ObjectManager's PropertiesModelRegistry. The method returns what
        /// IsAlive reports for the new collection, and any other index returns false.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.PropertyOwnerScopeItem.Properties.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, PropertyOwnerScopeItem.Properties, collectionId).IsAlive();

            return false;
        }
        #endregion

        #region Protected Methods

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.PropertyOwnerScopeItem.PropertyOwner.Match(index))
            {
                // The owner is returned as API object data from ObjectManager, not as the wrapper
                // object.
                value = ObjectManager.GetApiObjectData(PropertyOwnerScopeItem.PropertyOwner);
                return true;
            }

            return false;
        }
        /// <summary>
        /// PropertyOwner is read-only, so only writes that base.SetValue accepts succeed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;


            // property is read only
            
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only a PropertyOwner change queues an event here; every other name is left to base.
            switch (propertyName)
            {
                case nameof(IPropertyOwnerScopeItem.PropertyOwner):
                    EnqueuePropertyEvent(Meta.PropertyOwnerScopeItem.PropertyOwner);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
