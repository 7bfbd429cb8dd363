/*
 * Describes a property whose values come from a list of double entries with descriptions, and
 * turns search values into conditions over that list. MakeConditionBy reads a double, integer or
 * enum-int search value and snaps it to a list entry that keeps the comparison's meaning. It then
 * asks the search registry for one simple condition. For a double range with one of the two range
 * operations, it builds two simple conditions tied to a complex one instead. Proxy assignment and
 * FindItem match entries by value and description and fall back to the first entry, and all of
 * these read Items, which wraps the stored Data.Items list.
 */
using System;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double
{
    public class EnumDoublePropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumDoublePropertyDefinition
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Filled through the ref argument by EnsureStoredCollectionMember in the Items getter; the
        /// collection is reached only through that getter.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IEnumDoubleItem>> _itemsMember;
        public EnumDoublePropertyDefinition(IEnumDoublePropertyDefinitionData data,
            IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager) { _registry = registry; }

        public static string LocationClassId => "EnumDoublePropertyDefinitionData";

        public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => EnumDoublePropertyDefinitionData.RunTimeClass();

        /// <summary>
        /// Typed view of base.Data; the constructor hands the base an
        /// IEnumDoublePropertyDefinitionData, and Items and ItemsMove both read the item list from
        /// it.
        /// </summary>
        public IEnumDoublePropertyDefinitionData Data => (IEnumDoublePropertyDefinitionData)base.Data;
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType,
            IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options,
            IPropertyValueCommon propertyValue)
        {
            // Every branch below reads the operation through this enum; the base fallback is
            // passed the raw integer code instead.
            var realOperation = (EnumDoubleComparisonOperation)operation;
            double suitableValue;
            switch (propertyValue)
            {
                case Polynom.Common.Values.Double.IDoubleValue doubleValue:
                    suitableValue = doubleValue.Value;
                    // Only a range value with CompareSupInf or CompareSupIncInf builds a two-sided
                    // condition; any other double, including a range with another operation,
                    // continues below with its single Value.
                    if (doubleValue.Kind == Polynom.Common.Values.Double.DoubleValueKind.Range
                        && (realOperation == EnumDoubleComparisonOperation.CompareSupInf
                            || realOperation == EnumDoubleComparisonOperation.CompareSupIncInf))
                    {
                        var minValue = doubleValue.MinValue;
                        var maxValue = doubleValue.MaxValue;
                        // startItem is the smallest entry at or above the minimum and endItem the
                        // largest at or below the maximum: with entries 1, 3, 5, 7 and range 2..6
                        // they are 3 and 5.
                        IEnumDoubleItem startItem = Items.Where(item => item.Value >= minValue)
                            .OrderBy(item => item.Value).FirstOrDefault();
                        IEnumDoubleItem endItem = Items.Where(item => item.Value <= maxValue)
                            .OrderByDescending(item => item.Value).FirstOrDefault();
                        // An empty list, or a minimum above every entry, or a maximum below every
                        // entry, gives no condition for the inclusive range operation; for the
                        // other one every entry lies outside the range.
                        if (startItem == null || endItem == null)
                        {
                            // The AnyValue condition carries a proxy with a null item, since no
                            // particular entry is compared.
                            return realOperation == EnumDoubleComparisonOperation.CompareSupInf
                                ? Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                                    propertyQualifierAsDefinition, searchConditionTargetQualifier,
                                    (int)EnumDoubleComparisonOperation.AnyValue, options,
                                    new EnumPropertyValueDoubleProxy(null, Registry.CommonModelRegistry))
                                : null;
                        }

                        var itemStartValue = startItem.Value;
                        var itemEndValue = endItem.Value;
                        // Start above end means no entry lies inside the range, as with entries 1
                        // and 4 and range 2..3; the other operation goes on, as below 4 or above 1
                        // holds every entry.
                        if (itemStartValue > itemEndValue && realOperation == EnumDoubleComparisonOperation.CompareSupIncInf)
                        {
                            return null;
                        }

                        EnumDoubleComparisonOperation startOperation;
                        EnumDoubleComparisonOperation endOperation;
                        bool intersectionType;
                        if (realOperation == EnumDoubleComparisonOperation.CompareSupIncInf)
                        {
                            // The snapped entries lie inside the range, so both bounds stay
                            // inclusive.
                            startOperation = EnumDoubleComparisonOperation.GreaterOrEqual;
                            endOperation = EnumDoubleComparisonOperation.LessOrEqual;
                            // The intersection flag is set for this pair; with entries 1, 3, 5, 7
                            // and range 2..6 the bounds become at least 3 and at most 5.
                            intersectionType = true;
                        }
                        else
                        {
                            // The bounds turn into less than the start and greater than the end;
                            // with the same entries and range that is below 3 and above 5, which
                            // only entries 1 and 7 meet, and the intersection flag is cleared for
                            // this pair.
                            startOperation = EnumDoubleComparisonOperation.Less;
                            endOperation = EnumDoubleComparisonOperation.Greater;
                            intersectionType = false;
                        }

                        var startValueCondition = Registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier,
                            (int)startOperation, options,
                            new EnumPropertyValueDoubleProxy(startItem, Registry.CommonModelRegistry));
                        var endValueCondition = Registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier,
                            (int)endOperation, options,
                            new EnumPropertyValueDoubleProxy(endItem, Registry.CommonModelRegistry));
                        var complexCondition = Registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                        // Both simple conditions are attached to the complex one through their
                        // ComplexCondition property, and only the complex condition is returned,
                        // so the caller receives one condition for the whole range.
                        startValueCondition.ComplexCondition = complexCondition;
                        endValueCondition.ComplexCondition = complexCondition;
                        complexCondition.IntersectionType = intersectionType;
                        return complexCondition;
                    }
                    break;
                case Polynom.Common.Values.Integer.IIntegerValue integerValue:
                    // Integer search values widen to double and then follow the same snapping as
                    // doubles.
                    suitableValue = integerValue.Value;
                    break;
                case Polynom.Common.Values.EnumWithDescription.Int.IEnumIntValue enumIntValue:
                    // An enum-int value with no selected item gives no condition, whatever the
                    // operation.
                    if (enumIntValue.Item == null)
                        return null;
                    suitableValue = enumIntValue.Item.Value;
                    break;
                default:
                    // Any other value type goes to the base definition with the original operation
                    // code.
                    return base.MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition,
                        searchConditionTargetQualifier, operation, options, propertyValue);
            }
            IEnumDoubleItem item = null;
            // Starts as the requested operation and changes only when the snapped entry calls for
            // a looser equivalent, or when nothing matches a not-equal search.
            var operationForNotFound = realOperation;
            if (realOperation == EnumDoubleComparisonOperation.Greater ||
                realOperation == EnumDoubleComparisonOperation.GreaterOrEqual)
            {
                // Snaps upward to the smallest entry not below the value; none means every entry
                // is below it, so no condition is made.
                item = Items.Where(item => item.Value >= suitableValue).OrderBy(item => item.Value)
                    .FirstOrDefault();
                if (item == null)
                {
                    return null;
                }
                // Greater on a value between entries becomes GreaterOrEqual on the next entry:
                // with entries 1, 3, 5, Greater 2 becomes at least 3, while Greater 3 stays
                // strictly above 3.
                if (realOperation == EnumDoubleComparisonOperation.Greater
                    && !item.Value.AreAboutEqual(suitableValue))
                {
                    operationForNotFound = EnumDoubleComparisonOperation.GreaterOrEqual;
                }
            }

            if (realOperation == EnumDoubleComparisonOperation.Less ||
                realOperation == EnumDoubleComparisonOperation.LessOrEqual)
            {
                // Snaps downward to the largest entry not above the value; none means every entry
                // is above it.
                item = Items.Where(item => item.Value <= suitableValue).OrderByDescending(item => item.Value)
                    .FirstOrDefault();
                if (item == null)
                {
                    return null;
                }
                // Likewise, Less 4 over entries 1, 3, 5 becomes at most 3.
                if (realOperation == EnumDoubleComparisonOperation.Less
                    && !item.Value.AreAboutEqual(suitableValue))
                {
                    operationForNotFound = EnumDoubleComparisonOperation.LessOrEqual;
                }
            }

            if (realOperation == EnumDoubleComparisonOperation.Equal
                || realOperation == EnumDoubleComparisonOperation.Contains)
            {
                // Equal and Contains need an entry within AreAboutEqual tolerance of the value;
                // there is no snapping to a neighbour.
                item = Items.FirstOrDefault(item => item.Value.AreAboutEqual(suitableValue));
            }

            // Any operation that found no entry, including an equal operation with no matching
            // value, ends here with no condition; the not-equal operations go on below.
            if (item == null && realOperation != EnumDoubleComparisonOperation.NotEqual
                && realOperation != EnumDoubleComparisonOperation.NotContains)
            {
                return null;
            }

            if (realOperation == EnumDoubleComparisonOperation.NotEqual
                || realOperation == EnumDoubleComparisonOperation.NotContains)
            {
                // Not-equal operations look up an exact match only after the check above. The item
                // from the earlier branches can still be null here only for these operations.
                item = Items.FirstOrDefault(item => item.Value.AreAboutEqual(suitableValue));
                if (item == null)
                {
                    // When no entry matches exactly, every entry differs from the value, so the
                    // operation becomes AnyValue. The proxy below then wraps a null item.
                    operationForNotFound = EnumDoubleComparisonOperation.AnyValue;
                }
            }

            // The proxy carries the snapped entry, not the raw search value, so the condition
            // compares against a stored list value.
            return Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                propertyQualifierAsDefinition, searchConditionTargetQualifier, (int)operationForNotFound, options,
                new EnumPropertyValueDoubleProxy(item, Registry.CommonModelRegistry));
        }

        private IPropertyDefinitionMetadata _metadata;

        /// <summary>
        /// Looked up once from the common registry for the EnumDouble type and cached in _metadata
        /// for later reads.
        /// </summary>
        public override IPropertyDefinitionMetadata Meta => _metadata ??
                                                           (_metadata = Registry.CommonModelRegistry.FullMetaInformation
                                                               .GetMetadata(
                                                                   PropertyDefinitionType.EnumDouble));
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // The default proxy holds a new item of 0 with a null description, not one of the
            // list's entries.
            return new EnumPropertyValueDoubleProxy(
                new Polynom.Common.Values.EnumWithDescription.Double.EnumDoubleItem(default(double), null),
                Registry.CommonModelRegistry);
        }

        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // valueProxy must be an EnumPropertyValueDoubleProxy and propertyValue an
            // IEnumDoublePropertyValue, or the casts throw.
            var enumDoubleValueProxy = (EnumPropertyValueDoubleProxy)valueProxy;
            // A proxy with no item reads as value 0 with a null description. The entry must match
            // both with exact equality; otherwise FindItem picks the entry with that value, else
            // the first entry, else null for an empty list.
            var value = enumDoubleValueProxy.Item?.Value ?? default(double);
            var description = enumDoubleValueProxy.Item?.Description;
            ((IEnumDoublePropertyValue)propertyValue).Value =
                Items.FirstOrDefault(item => item.Value == value && item.Description == description) ?? FindItem(value);
        }

        /// <summary>
        /// Uses exact ==, unlike Contains, which uses AreAboutEqual. An unmatched value yields the
        /// first entry, not null, so only an empty list gives null: with entries 1 and 3,
        /// FindItem(2) returns 1.
        /// </summary>
        public IEnumDoubleItem FindItem(double value)
        {
            return !Items.Any()
                ? null
                : Items.FirstOrDefault(item => item.Value == value) ?? Items.First();
        }

        /// <summary>
        /// Same fallback, with the description also compared exactly; the right value paired with
        /// another description still yields the first entry.
        /// </summary>
        public IEnumDoubleItem FindItem(double value, string description)
        {
            return !Items.Any()
                ? null
                : Items.FirstOrDefault(item => item.Value == value && item.Description == description) ??
                  Items.First();
        }

        /// <summary>
        /// Wraps Data.Items under the member name Items; the row-item and description-item views
        /// below return this same collection.
        /// </summary>
        public IModelCollection<IEnumDoubleItem> Items =>
            CollectionWrappersFactory.EnsureStoredCollectionMember(ref _itemsMember, Data.Items, this, "Items").Collection;

        public override void ItemsMove(int startIndex, int targetIndex)
        {
            // Moves within the stored data list directly; Items reads that same list through its
            // wrapper.
            Data.Items.Move(startIndex, targetIndex);
        }
        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems => Items;

        public override bool Contains(object value)
        {
            // The object must be a boxed double; unboxing a boxed int or any other type throws
            // InvalidCastException.
            return Contains((double)value);
        }

        public override bool Contains(object value, string description)
        {
            return Contains((double)value, description);
        }

        protected override IModelCollection<IEnumWithDescriptionItem> EnumWithDescriptionItems => Items;

        public IEnumDoubleItem AddItem(double newValue, string newDescription)
        {
            // Creation is left to the property definitions registry, which receives this
            // definition along with the value and description.
            return _registry.PropertyDefinitionsPackageRegistry.CreateEnumDoubleItem(this, newValue, newDescription);
        }

        public bool Contains(double value)
        {
            // Matches within AreAboutEqual tolerance, so a value that exact == misses in FindItem
            // may still be found here.
            return Items.Any(t => value.AreAboutEqual(t.Value));
        }

        public bool Contains(double value, string description)
        {
            // The description must match exactly with string equality, while the value only needs
            // to be within tolerance.
            return Items.Any(t => value.AreAboutEqual(t.Value) && t.Description == description);
        }
    }
}
