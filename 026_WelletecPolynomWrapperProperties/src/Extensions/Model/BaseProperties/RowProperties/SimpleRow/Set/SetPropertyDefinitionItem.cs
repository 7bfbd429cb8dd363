/*
 * Wraps the data of one set property definition item and keeps the set values stored on that data
 * in step with it. PropertyDefinition builds the owning set definition through the registry's
 * factory, and both base-class definition hooks resolve to it. UpdateValuesHashes rebuilds a model
 * value for each stored data entry and writes a hash of its bytes back onto that data.
 * PrepareDelete replaces every set value that holds this item with one built from the remaining
 * items, then points each contract value that used the old value at the new one.
 */
using Polynom.Values;
using System;
using System.Linq;

using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
    public class SetPropertyDefinitionItem : SimpleRowPropertyDefinitionItem, ISetPropertyDefinitionItem
    {
        #region Entities
        /// <summary>
        /// Held only weakly; SetPropertyValues passes it by ref to EnsureStoredCollectionMember,
        /// which supplies the member behind the collection.
        /// </summary>
        private WeakReference<Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<ISetPropertyValue>> _propValueEnumsMember;
        #endregion Entities

        public SetPropertyDefinitionItem(ISetPropertyDefinitionItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
        }

        #region Public interface

        public new ISetPropertyDefinitionItemData Data
        {
            get { return (ISetPropertyDefinitionItemData)base.Data; }
        }

        private Wrapper.Common.Extensions.Model.IModelCollection<ISetPropertyValue> SetPropertyValues
        {
            get { return CollectionWrappersFactory.EnsureStoredCollectionMember(ref _propValueEnumsMember, (Engine.Core.Interfaces.IPublisherEnumerable<ISetPropertyValueData>)Data.SetPropertyValues, this, nameof(SetPropertyValues)).Collection; }
        }

        public ISetPropertyDefinition PropertyDefinition
        {
            // The factory is asked for a definition object from the data on every get.
            get { return Registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateSetPropertyDefinition(Data.PropertyDefinition); }
        }

        /// <summary>
        /// The row hook and the simple-row hook below both return the same set definition.
        /// </summary>
        protected override IRowPropertyDefinition RowPropertyDefinition
        {
            get { return PropertyDefinition; }
        }

        protected override ISimpleRowPropertyDefinition SimpleRowPropertyDefinition
        {
            get { return PropertyDefinition; }
        }

        protected override void UpdateValuesHashes()
        {
            // Each data entry is turned into a model value first, because SetValueTools.GetBytes
            // works on the model value, not on the raw data.
            foreach (var item in Data.SetPropertyValues.Select(data => (ISetPropertyValue)Registry.ModelObjectsFactory.Create(data)))
            {
                // The hash is stored on the data itself, so anything reading Data.Hash sees the
                // recomputed value.
                item.Data.Hash = Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyValueProxy.ComputeIntHash(SetValueTools.GetBytes(item));
            }
        }

        public void PrepareDelete()
        {
            var parent = PropertyDefinition;
            // With no owning definition, no replacement value can be built, so nothing is
            // rewritten.
            if (parent != null)
            {
                foreach (var propValue in SetPropertyValues)
                {
                    // Example: a value holding items A, B and this item yields a proxy holding
                    // only A and B.
                    var valueProxy = new Wrapper.Common.Extensions.Model.MetaInformation.SetPropertyValueProxy(propValue.InnerItems.Where(t => t != this).Select(t => new EnumItem(t.Value)).ToList(),
                        Registry.CommonModelRegistry);
                    // The registry supplies a common value for this definition and storage type
                    // that matches the reduced set.
                    var newCommonValue = Registry.EnsurePropValue(parent, parent.StorageType, valueProxy);
                    // Copied to a list first, so the loop does not enumerate the live collection
                    // while the assignments below may change it.
                    foreach (var assignedProp in propValue.ContractPropValues.ToList())
                    {
                        assignedProp.PropertyValue = newCommonValue;
                    }
                }
            }
        }
        #endregion Public interface
    }   
}
