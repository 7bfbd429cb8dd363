/*
 * Defines an enumerated row property whose items each pair a boolean with a description. The
 * definition keeps the list of items and looks items up by flag, or by flag and description. When
 * no exact item exists, lookups fall back to the first item. A boolean search value is turned into
 * an item-based proxy before a search condition is built. Assigning a value proxy to a property
 * value picks a matching item from this definition. The items collection and the metadata are both
 * obtained lazily and cached in fields.
 */
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Boolean;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool
{
    /// <summary>
    /// Тип свойства строки "Определённое значение из списка" для значений типа "Булево".
    /// </summary>
    public class EnumBoolPropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumBoolPropertyDefinition
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// A weak reference to the wrapper of the stored items collection.
        /// `EnsureStoredCollectionMember` reuses it while it is alive and creates it otherwise.
        /// </summary>
        private System.WeakReference<IStoredCollectionMember<IEnumBoolItem>> _itemsMember;
        /// <summary>
        /// Caches the metadata after the first read of `Meta`.
        /// </summary>
        private IPropertyDefinitionMetadata _metadata;

        public EnumBoolPropertyDefinition(IEnumBoolPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

		public static string LocationClassId => nameof(EnumBoolPropertyDefinitionData);

		public static IRunTimeClass LocationDataRunTimeClass => EnumBoolPropertyDefinitionData.RunTimeClass();

		public new IEnumBoolPropertyDefinitionData Data
        {
            get
            {
                return (IEnumBoolPropertyDefinitionData)base.Data;
            }
        }

        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            IPropertyValueCommon paramPropertyValue;
            // Matching against `propertyValue as IBooleanValue` sends non-boolean values, and
            // null, to the default branch and the base implementation.
            switch (propertyValue as IBooleanValue)
            {
                case IBooleanValue propValue:
                    // Uses the first item whose flag equals the searched boolean. If no item has
                    // that flag, `FirstOrDefault` yields null and the proxy is built with a null
                    // item.
                    paramPropertyValue = new EnumPropertyValueBoolProxy(Items.FirstOrDefault(item => item.Value == propValue.Value), _registry.CommonModelRegistry);                
                    break;
                default:
                    return base.MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options, propertyValue);
            }

            // The condition is built against `propertyQualifierAsDefinition`; `propertyQualifier`
            // is not passed on.
            return Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options, paramPropertyValue);
        }

        public override IPropertyDefinitionMetadata Meta
        {
            get
            {
                return _metadata ?? (_metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.EnumBool));
            }
        }

        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // By default the value is false with a null description, not tied to any item of this
            // definition.
            return new EnumPropertyValueBoolProxy(new Welletec.Polynom.Common.Values.EnumWithDescription.Bool.EnumBoolItem(false, null), _registry.CommonModelRegistry);
        }

        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            EnumPropertyValueBoolProxy enumValueBoolProxy = (EnumPropertyValueBoolProxy)valueProxy;
            var proxyItem = enumValueBoolProxy.Item;
            // A null proxy item is treated as false with a null description. Example: for a proxy
            // item (true, "Yes"), an item matching both is chosen if it exists. Otherwise the
            // first item with true is chosen, or else the first item. With no items, the result is
            // null.
            bool flag = proxyItem?.Value ?? false;
            string description = proxyItem?.Description;
            ((IEnumBoolPropertyValue)propertyValue).Value = Contains(flag, description) ? FindItem(flag, description) : FindItem(flag);
        }

        /// <summary>
        /// Example: with items [(false,"No"), (true,"Yes")], `FindItem(true)` returns the second
        /// item. With only false items, it returns the first item. An empty list gives null.
        /// </summary>
        public IEnumBoolItem FindItem(bool value)
        {
            if (!Items.Any()) return null;
            return Items.FirstOrDefault(item => item.Value.Equals(value)) ?? Items.First();
        }

        public IEnumBoolItem FindItem(bool value, string description)
        {
            if (!Items.Any()) return null;
            // The description is compared with string `==`, which is ordinal and case-sensitive,
            // and two null descriptions match.
            return Items.FirstOrDefault(item => item.Value.Equals(value) && ((IEnumWithDescriptionItem)item).Description == description) ?? Items.First();
        }

        public IEnumBoolItem AddItem(bool newValue, string newDescription)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreateEnumBoolItem(this, newValue, newDescription);
        }

        public bool Contains(bool value)
        {
            return Items.Any(t => t.Value == value);
        }

        public bool Contains(bool value, string description)
        {
            return Items.Any(t => t.Value == value && ((IEnumWithDescriptionItem)t).Description == description);
        }

        public new IModelCollection<IEnumBoolItem> Items
        {
            get
            {
                // The collection is a model wrapper over `Data.Items`, registered under the member
                // name `Items`.
                return CollectionWrappersFactory.EnsureStoredCollectionMember(ref _itemsMember, Data.Items, this, nameof(Items)).Collection;
            }
        }

        public override void ItemsMove(int startIndex, int targetIndex)
        {
            // The indices are passed straight to the data collection's `Move`, which performs the
            // reorder.
            Data.Items.Move(startIndex, targetIndex);
        }

        public override bool Contains(object value)
        {
            // Unboxes with a cast, so a non-bool argument throws `InvalidCastException` and null
            // throws `NullReferenceException`.
            return Contains((bool)value);
        }

        public override bool Contains(object value, string description)
        {
            return Contains((bool)value, description);
        }

        /// <summary>
        /// Exposes the same `Items` collection under the base types the base classes expect.
        /// </summary>
        protected override IModelCollection<IEnumWithDescriptionItem> EnumWithDescriptionItems
        {
            get
            {
                return Items;
            }
        }

        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems
        {
            get
            {
                return Items;
            }
        }
    }
}
