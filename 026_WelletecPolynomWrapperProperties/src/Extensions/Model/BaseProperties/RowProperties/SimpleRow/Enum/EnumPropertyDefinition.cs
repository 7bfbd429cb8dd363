/*
 * Builds the enum kind of simple-row property definition and the search conditions that compare an
 * enum value against string, enum, set, enum-string and RTF properties. The instance members wrap
 * an IEnumPropertyDefinitionData object: they cache the metadata and a weakly held item
 * collection, create default value proxies and resolve proxies back to items. The static
 * MakeConditionBy* methods are independent helpers that all take the enum item's text as the value
 * to compare. The enum, set and enum-string helpers first match that text against the target
 * definition's items in memory. They then emit one simple condition, a union or intersection of
 * per-item conditions, or null when no search can succeed.
 */
using Polynom.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum
{
    // not sealed for compatibility with old service (ComplexObjects)
    public class EnumPropertyDefinition : SimpleRowPropertyDefinition, IEnumPropertyDefinition
    {
        /// <summary>
        /// Held only weakly, so the wrapper member may be collected between calls; the Items getter
        /// passes this field by ref so the factory can store a fresh member in it.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IEnumPropertyDefinitionItem>> _itemsMember;
        /// <summary>
        /// Lazily filled by Meta; stays null until the first read.
        /// </summary>
        private IPropertyDefinitionMetadata _metadata;

        /// <summary>
        /// All state lives in the data object and registry handed to the base class; this
        /// constructor adds nothing of its own.
        /// </summary>
        public EnumPropertyDefinition(IEnumPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager) { }

        /// <summary>
        /// Fixed class identifier string, independent of any instance.
        /// </summary>
        public static string LocationClassId
        {
            get { return "EnumPropertyDefinitionData"; }
        }

        /// <summary>
        /// Exposes the runtime class of the backing data type, so callers can reach it without
        /// creating a definition.
        /// </summary>
        public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass
        {
            get { return EnumPropertyDefinitionData.RunTimeClass(); }
        }

        /// <summary>
        /// Hides the base Data with the enum-specific type; the cast throws if the base holds data
        /// of another type.
        /// </summary>
        public new IEnumPropertyDefinitionData Data
        {
            get { return (IEnumPropertyDefinitionData)base.Data; }
        }

        /// <summary>
        /// Searching an enum property is delegated to the shared text-based builder, with this
        /// definition and this instance's Registry as the target.
        /// </summary>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
            IPropertyQualifier propertyQualifier,
            IPropertyDefinition propertyQualifierAsDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            return TextBasedPropertyDefinition.MakeConditionBy(coreObjectStorageType, this,
                                                               searchConditionTargetQualifier, operation, options,
                                                               propertyValue, Registry);
        }

        /// <summary>
        /// Looked up once from the common registry for PropertyDefinitionType.Enum and then cached;
        /// a null lookup result is not cached, so it is looked up again on each read.
        /// </summary>
        public override IPropertyDefinitionMetadata Meta
        {
            get { return _metadata ?? (_metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Enum)); }
        }

        /// <summary>
        /// The default value is the first item's value. With an empty Items collection,
        /// FirstOrDefault gives null, so the EnumItem is built with a null value.
        /// </summary>
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            return new EnumPropertyValueProxy(new EnumItem(Items.FirstOrDefault()?.Value), Registry.CommonModelRegistry, null);
        }

        /// <summary>
        /// The proxy must be an EnumPropertyValueProxy or the cast throws. The stored RowItem is
        /// resolved by value through FindItem, so it refers to this definition's own item rather
        /// than to the proxy's EnumItem.
        /// </summary>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            var proxy = (EnumPropertyValueProxy) valueProxy;
            ((IEnumPropertyValue)propertyValue).RowItem = FindItem(proxy.Item?.Value);
        }

        public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions
        {
            // Extends the base options with full-text search and default use in model families.
            get { return base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.FullTextSearch | ContractPropertySourceOptions.UsedInModelFamiliesDefault; }
        }

        /// <summary>
        /// The typed, wrapped view of Data.Items, named "Items" and owned by this definition; the
        /// weak field means repeated reads may return different wrapper instances.
        /// </summary>
        public IModelCollection<IEnumPropertyDefinitionItem> Items
        {
            get { return CollectionWrappersFactory.EnsureStoredCollectionMember(ref _itemsMember, Data.Items, this, "Items").Collection; }
        }

        /// <summary>
        /// Moves items directly in the underlying data list, not through the wrapped Items
        /// collection.
        /// </summary>
        public override void ItemsMove(int startIndex, int targetIndex)
        {
            Data.Items.Move(startIndex, targetIndex);
        }

        /// <summary>
        /// Both base-level item views return the same typed Items collection, so base code sees
        /// exactly these enum items.
        /// </summary>
        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems
        {
            get { return Items; }
        }
        protected override IModelCollection<ISimpleRowPropertyDefinitionItem> SimpleRowPropertyDefinitionItems
        {
            get { return Items; }
        }

        /// <summary>
        /// Narrows the base lookup result to the enum item type; the cast throws if the base ever
        /// returns another item kind.
        /// </summary>
        public new IEnumPropertyDefinitionItem FindItem(string value)
        {
            return (IEnumPropertyDefinitionItem)base.FindItem(value);
        }

        public new IEnumPropertyDefinitionItem AddItem(string item)
        {
            return (IEnumPropertyDefinitionItem)base.AddItem(item);
        }

        /// <summary>
        /// Item creation is done by the property-definitions package registry, which receives this
        /// definition as the owner.
        /// </summary>
        IEnumPropertyDefinitionItem IEnumPropertyDefinition.AddItem(Guid id, string item)
        {
            return Registry.PropertyDefinitionsPackageRegistry.CreateEnumPropertyDefinitionItem(id, this, item);
        }

        /// <summary>
        /// Routes the base override through the explicit interface method, so both entry points
        /// create items the same way.
        /// </summary>
        public override ISimpleRowPropertyDefinitionItem AddItem(Guid id, string item)
        {
            return ((IEnumPropertyDefinition)this).AddItem(id, item);
        }

        // ReSharper disable once InconsistentNaming
        public static ICustomCondition MakeConditionByString(CoreObjectStorageType coreObjectStorageType, IStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IEnumValue propertyValue, IPropertiesModelRegistry registry)
        {
            // A null value or item gives a null string, which is still passed to the string proxy.
            var enumItemValueToCheckAgainstSetOfString = propertyValue?.Item?.Value;
            // The enum text is compared directly with the string property using the caller's
            // operation and options; no item matching is done here.
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options,
                                                                                    new StringPropertyValueProxy(enumItemValueToCheckAgainstSetOfString, registry.CommonModelRegistry));
        }

        public static ICustomCondition MakeConditionByEnum(CoreObjectStorageType coreObjectStorageType, IEnumPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IEnumValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Items are filtered in memory with the caller's operation and options, and the search
            // then uses only exact equality. For example, with items Red, Green and Grey,
            // StartsWith "Gr" matches Green and Grey, which become two Equal conditions joined by
            // OR.
            var enumItemValueToCheckAgainstSetOfString = propertyValue?.Item?.Value;
            var matchingItems = new List<IEnumPropertyDefinitionItem>();
            foreach (var item in propertyDefinition.Items)
            {
                // The search value's proxy is rebuilt for every item; each Suited call tests the
                // item's text against it.
                var itemMatchProxy = new StringPropertyValueProxy(enumItemValueToCheckAgainstSetOfString, registry.CommonModelRegistry);
                var itemValueAsStringProxy = new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry);
                if (itemValueAsStringProxy.Suited((int) operation, (int) options, itemMatchProxy))
                {
                    matchingItems.Add(item);
                }
            }
            if (matchingItems.Count == 0)
            {
                return null;//no matching items will be found in any case
            }
            // A single match needs no complex condition: one Equal condition with options 0 on
            // that item's value.
            if (matchingItems.Count == 1)
            {
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                            (int)TextBasedComparisonOperation.Equal, 0,
                                                                            new EnumPropertyValueProxy(new EnumItem(matchingItems.First().Value), registry.CommonModelRegistry));
            }
            // For two or more matches, each item gets its own Equal condition under one union
            // parent, and only the parent is returned.
            var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            complexCondition.IntersectionType = false; //Union= or of all 
            foreach (var matchingItem in matchingItems)
            {
                var condition = registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                            (int)TextBasedComparisonOperation.Equal, 0,
                                                                            new EnumPropertyValueProxy(new EnumItem(matchingItem.Value), registry.CommonModelRegistry));
                // Children are tied to the parent only through this property, so it must be set
                // for every condition created in the loop.
                condition.ComplexCondition = complexCondition;
            }
            return complexCondition;
        }

        public static ICustomCondition MakeConditionBySet(CoreObjectStorageType coreObjectStorageType, ISetPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IEnumValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Unlike the enum and enum-string helpers, set items are matched only by whole-string
            // equality, whatever the operation; StartsWith and EndsWith affect only the conditions
            // built below.
            var enumItemValueToCheckAgainstSetOfString = propertyValue?.Item?.Value;
            var matchingItems = new List<ISetPropertyDefinitionItem>();
            // When the CaseSensitive flag is set, this is true and the comparison uses
            // InvariantCulture; otherwise case is ignored.
            var isIgnoreCaseOption = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            foreach (var item in propertyDefinition.Items)
            {
                if (string.Equals(enumItemValueToCheckAgainstSetOfString, item.Value, isIgnoreCaseOption ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase))
                {
                    matchingItems.Add(item);
                }
            }
            // Built from every match; it is used as-is only in the single-match branches and
            // replaced per item in the loops.
            var enumItems = matchingItems.Select(item => new EnumItem(item.Value)).ToList();
            switch (operation)
            {
                // ReSharper disable PossibleMultipleEnumeration //matchingItems for Any semantic users
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.StartsWith:
                case TextBasedComparisonOperation.EndsWith:
                    // Positive operations with no matching set item return null rather than a
                    // condition.
                    if (matchingItems.Count == 0)
                    {
                        return null;//no matching items will be found in any case
                    }
                    // With one match, the caller's operation and options are applied to a set
                    // holding just that item.
                    if (matchingItems.Count == 1)
                    {
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                                    (int)operation, (int)options,
                                                                                    new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
                    }
                    // Several matches become one single-item set condition each, ORed so that a
                    // set holding any of them qualifies.
                    var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    complexCondition.IntersectionType = false; //Union= or of all 
                    foreach (var matchingItem in matchingItems)
                    {
                        enumItems = new List<EnumItem>() { new EnumItem(matchingItem.Value) };
                        var condition = registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                                             (int)operation, (int)options,
                                                                                             new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
                        condition.ComplexCondition = complexCondition;
                    }
                    return complexCondition;
                // ReSharper restore PossibleMultipleEnumeration
                case TextBasedComparisonOperation.NotEqual:
                case TextBasedComparisonOperation.NotStartsWith:
                case TextBasedComparisonOperation.NotEndsWith:
                    // No match under a negative operation returns a condition with operation code
                    // 1025, the caller's options and a set proxy created with a null registry.
                    if (matchingItems.Count == 0)
                    {
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            1025, (int)options, new SetPropertyValueProxy((ICommonModelRegistry)null));
                    }
                    // One match: the negative operation is applied to a set holding just that
                    // item.
                    if (matchingItems.Count == 1)
                    {
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                                    (int)operation, (int)options,
                                                                                    new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
                    }
                    //need and
                    var complexConditionNegative = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    // For example, ignoring case with value "a" and items "A" and "a", both match,
                    // giving NotEqual{A} AND NotEqual{a}.
                    complexConditionNegative.IntersectionType = true; //Intersection= and --- for negative - to match set completely
                    // Each matching item gets its own negative single-item condition, joined under
                    // the intersection parent.
                    foreach (var matchingItem in matchingItems)
                    {
                        enumItems = new List<EnumItem> { new EnumItem(matchingItem.Value) };
                        var condition = registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                                             (int)operation, (int)options,
                                                                                             new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
                        condition.ComplexCondition = complexConditionNegative;
                    }
                    return complexConditionNegative;
                default:
                    // Any operation value outside the six handled above throws.
                    throw new ArgumentOutOfRangeException("operation", operation, null);
            }
        }

        public static ICustomCondition MakeConditionByEnumString(CoreObjectStorageType coreObjectStorageType, IEnumStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IEnumValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Same in-memory filtering as MakeConditionByEnum, but over the enum-string
            // definition's IEnumStringItem entries.
            var enumItemValueToCheckAgainstSetOfString = propertyValue?.Item?.Value;
            var matchingItems = new List<IEnumStringItem>();
            foreach (var item in propertyDefinition.Items)
            {
                var itemMatchProxy = new StringPropertyValueProxy(enumItemValueToCheckAgainstSetOfString, registry.CommonModelRegistry);
                var itemValueAsStringProxy = new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry);
                if (itemValueAsStringProxy.Suited((int)operation, (int)options, itemMatchProxy))
                {
                    matchingItems.Add(item);
                }
            }
            if (matchingItems.Count == 0)
            {
                return null;//no matching items will be found in any case
            }
            // A single match is searched through an EnumPropertyValueProxy built from the item's
            // value text.
            if (matchingItems.Count == 1)
            {
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                            (int)TextBasedComparisonOperation.Equal, 0,
                                                                            new EnumPropertyValueProxy(new EnumItem(matchingItems.First().Value), registry.CommonModelRegistry));
            }
            // With several matches, each Equal condition wraps the enum-string item itself in an
            // EnumPropertyValueStringProxy, unlike the single-match branch above.
            var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            complexCondition.IntersectionType = false; //Union= or of all
            foreach (var matchingItem in matchingItems)
            {
                var condition = registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                                            (int)TextBasedComparisonOperation.Equal, 0,
                                                                            new EnumPropertyValueStringProxy(matchingItem, registry.CommonModelRegistry));
                condition.ComplexCondition = complexCondition;
            }
            return complexCondition;
        }

        public static ICustomCondition MakeConditionByRtf(CoreObjectStorageType coreObjectStorageType, IRtfPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IEnumValue propertyValue, IPropertiesModelRegistry registry)
        {
            var enumItemValueToCheckAgainstSetOfString = propertyValue?.Item?.Value;
            // Like MakeConditionByString, but the enum text is wrapped as an RTF value and no item
            // matching is done.
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options,
                                                                                    new RtfPropertyValueProxy(enumItemValueToCheckAgainstSetOfString, registry.CommonModelRegistry));
        }
    }
}
