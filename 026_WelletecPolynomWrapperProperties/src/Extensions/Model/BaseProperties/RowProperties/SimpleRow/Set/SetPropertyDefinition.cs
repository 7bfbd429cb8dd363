/*
 * Wraps set-property definition data and exposes its catalogue of allowed items as a typed model
 * collection. New items are created through the registry, and search conditions are built by the
 * text-based helper. A set value proxy is turned into a stored set value only when every one of
 * its strings names a catalogue item. Data, Items and FindItem narrow the base members to
 * set-specific types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
    public partial class SetPropertyDefinition : SimpleRowPropertyDefinition, ISetPropertyDefinition
    {
        /// <summary>
        /// Weak cache of the member behind Items. It is passed by ref to
        /// EnsureStoredCollectionMember, which can both read and replace it. Being weak, it does
        /// not keep that member alive by itself.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ISetPropertyDefinitionItem>> _itemsMember;

        public SetPropertyDefinition(ISetPropertyDefinitionData data, IPropertiesModelRegistry registry,
            Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager) : base(data, registry,
            subscriptionsManager)
        {
        }
        /// <summary>
        /// Fixed class id for the data class; LocationDataRunTimeClass returns the runtime class of
        /// that same data class.
        /// </summary>
        public static string LocationClassId
        {
            get { return "SetPropertyDefinitionData"; }
        }

        public static IRunTimeClass LocationDataRunTimeClass
        {
            get { return SetPropertyDefinitionData.RunTimeClass(); }
        }

        /// <summary>
        /// Narrows base.Data to the set interface. The cast throws InvalidCastException if the base
        /// holds other data, so every member below depends on the constructor receiving set data.
        /// </summary>
        public new ISetPropertyDefinitionData Data
        {
            get { return (ISetPropertyDefinitionData) base.Data; }
        }

        /// <summary>
        /// Passes this instance as the definition and Registry as the factory to the text-based
        /// helper; propertyQualifier and propertyQualifierAsDefinition are not passed on.
        /// </summary>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
            IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options,
            IPropertyValueCommon propertyValue)
        {
            return
                TextBasedProperties.TextBasedPropertyDefinition.MakeConditionBy(coreObjectStorageType, this,
                    searchConditionTargetQualifier, operation, options, propertyValue, Registry);
        }

        /// <summary>
        /// Typed view over Data.Items, with "Items" as the member name given to the factory. The
        /// cast throws if the data collection is not an IPublisherEnumerable of item data.
        /// </summary>
        public IModelCollection<ISetPropertyDefinitionItem> Items
        {
            get
            {
                return CollectionWrappersFactory.EnsureStoredCollectionMember(
                    ref _itemsMember,
                    (IPublisherEnumerable<ISetPropertyDefinitionItemData>) Data.Items,
                    this,
                    "Items").Collection;
            }
        }

        /// <summary>
        /// Reorders the underlying data list, the same list the Items wrapper is built over.
        /// </summary>
        public override void ItemsMove(int startIndex, int targetIndex)
        {
            Data.Items.Move(startIndex, targetIndex);
        }

        /// <summary>
        /// Narrows the base lookup result. A null result passes through the cast unchanged, and
        /// AssignPropertyValueProxy relies on that null to detect values with no item.
        /// </summary>
        public new ISetPropertyDefinitionItem FindItem(string value)
        {
            return (ISetPropertyDefinitionItem) base.FindItem(value);
        }

        public ISetPropertyDefinitionItem AddItem(string item)
        {
            return (ISetPropertyDefinitionItem) base.AddItem(item);
        }

        /// <summary>
        /// Creates the item through the definitions package registry from the caller's id, this
        /// definition and the text. The public AddItem(Guid, string) override below forwards here,
        /// so both entry points share this path.
        /// </summary>
        ISetPropertyDefinitionItem ISetPropertyDefinition.AddItem(Guid id, string item)
        {
            return Registry.PropertyDefinitionsPackageRegistry.CreateSetPropertyDefinitionItem(id, this, item);
        }

        public override ISimpleRowPropertyDefinitionItem AddItem(Guid id, string item)
        {
            return ((ISetPropertyDefinition) this).AddItem(id, item);
        }

        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems => Items;

        protected override IModelCollection<ISimpleRowPropertyDefinitionItem> SimpleRowPropertyDefinitionItems => Items;

        /// <summary>
        /// Resolved from the full meta information for the Set type on first read and cached in
        /// Metadata; later reads reuse the cached value while it is non-null.
        /// </summary>
        public override IPropertyDefinitionMetadata Meta =>
            Metadata ?? (Metadata =
                Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Set));

        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            return new SetPropertyValueProxy(Registry.CommonModelRegistry);
        }

        /// <summary>
        /// Replaces the value's items with the catalogue items named by the proxy's strings. The
        /// value is cleared first, then each string is looked up with FindItem and sorted into
        /// found items or missing strings. Both are hash sets, so a string repeated in the proxy is
        /// reported or added once. Example: proxy {"A", "X"} with only "A" in the catalogue puts
        /// "X" in missedInValues and throws. Nothing is added, so the value stays empty.
        /// </summary>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            var setPropertyValueProxy = (SetPropertyValueProxy) valueProxy;
            var setPropertyValue = (ISetPropertyValue) propertyValue;
            setPropertyValue.ClearInnerItems();
            var missedInValues = new HashSet<string>();
            var itemsForAssign = new HashSet<ISetPropertyDefinitionItem>();
            foreach (var enumItem in setPropertyValueProxy.SetItems)
            {
                var value = enumItem.Value;
                var item = FindItem(value);
                if (item == null)
                    missedInValues.Add(value);
                else
                    itemsForAssign.Add(item);
            }

            // Throws only after every proxy string has been checked, so the message lists all
            // missing strings joined by ", " at once.
            if (missedInValues.Any())
                throw new CannotAssignSetValueThereIsNotAnySuitableItemException(
                    string.Format(StringResources.CannotAssignSetValueThereIsNotAnySuitableItemException,
                        string.Join(", ", missedInValues)));
            // Items are added only after the whole proxy was validated, so a failing proxy never
            // leaves a partly filled value.
            foreach (var setPropertyDefinitionItem in itemsForAssign)
                setPropertyValue.AddInnerItem(setPropertyDefinitionItem);
        }

        /// <summary>
        /// Adds full-text search and default use in model families to whatever options the base
        /// allows.
        /// </summary>
        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions =>
            base.AvailableConceptPropertySourceOptions |
            ContractPropertySourceOptions.FullTextSearch |
            ContractPropertySourceOptions.UsedInModelFamiliesDefault;
    }
}
