/*
 * Models an integer enumeration property definition: it owns the list of allowed items, finds
 * items by value or by value and description, and turns search requests into search conditions.
 * MakeConditionBy maps a double, integer or double-enum search value onto an existing item. Where
 * the bound falls between two items, a strict comparison is widened to an inclusive one, and a
 * double range with Intersects or NotIntersects becomes a complex condition made of two simple
 * ones. Other value types go to the base class. Items are reached through a weakly held stored
 * collection member, and the metadata is looked up once and then cached.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using ValueEnumIntItem = Welletec.Polynom.Common.Values.EnumWithDescription.Int.EnumIntItem;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int
{
    public class EnumIntPropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumIntPropertyDefinition
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Held weakly and filled by EnsureStoredCollectionMember whenever Items is read.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IEnumIntItem>>? _itemsMember;
        /// <summary>
        /// Filled on the first read of Meta and reused after that.
        /// </summary>
        private IPropertyDefinitionMetadata? _metadata;

        public EnumIntPropertyDefinition(IEnumIntPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public static string LocationClassId => nameof(EnumIntPropertyDefinitionData);

        public static IRunTimeClass LocationDataRunTimeClass => EnumIntPropertyDefinitionData.RunTimeClass();

        public new IEnumIntPropertyDefinitionData Data => (IEnumIntPropertyDefinitionData) base.Data;

        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            var directOperation = (EnumIntComparisonOperation) operation;

            // A double is used so that integer, double and double-enum inputs share one comparison
            // path against the integer item values.
            double suitableValue;
            EnumIntComparisonOperation operationForSelect;

            switch (propertyValue)
            {
                case IDoubleValue doubleValue:
                {
                    var doubleDefinition = doubleValue.Kind;
                    suitableValue = doubleValue.Value;

                    // Only range-kind doubles combined with Intersects or NotIntersects take this
                    // branch; any other double kind or operation continues below with
                    // doubleValue.Value.
                    if (doubleDefinition == DoubleValueKind.Range && (directOperation == EnumIntComparisonOperation.Intersects || directOperation == EnumIntComparisonOperation.NotIntersects))
                    {
                        var doubleMinValue = doubleValue.MinValue;
                        var doubleMaxValue = doubleValue.MaxValue;
                        // minItem is the smallest item at or above the range minimum and maxItem
                        // the largest at or below the maximum; for example [2, 7] over items 1, 3,
                        // 5, 9 gives 3 and 5.
                        var minItem = Items.Where(item => item.Value >= doubleMinValue).OrderBy(item => item.Value).FirstOrDefault();
                        var maxItem = Items.Where(item => item.Value <= doubleMaxValue).OrderByDescending(item => item.Value).FirstOrDefault();
                        // An interval beyond every item holds none of them, so every value lies
                        // outside it.
                        if ((minItem == null) || (maxItem == null))
                            return directOperation == EnumIntComparisonOperation.NotIntersects
                                ? Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, (int) EnumIntComparisonOperation.AnyValue, options, new EnumPropertyValueIntProxy(null, _registry.CommonModelRegistry))
                                : null;

                        var intMinValue = minItem.Value;
                        var intMaxValue = maxItem.Value;
                        // Both bounds fall between two neighbouring items, e.g. items 1 and 5 with
                        // [2, 4]: nothing lies inside. NotIntersects goes on: below 5 or above 1
                        // holds every item.
                        if (intMinValue > intMaxValue && directOperation == EnumIntComparisonOperation.Intersects)
                            return null;

                        EnumDoubleComparisonOperation firstOperation, secondOperation;
                        bool intersectionType;
                        switch (directOperation)
                        {
                            case EnumIntComparisonOperation.Intersects:
                                // The picked items lie inside the interval, so both bounds are
                                // inclusive, e.g. [2, 4.5] over items 1, 3, 5 gives >= 3 and <= 3.
                                firstOperation = EnumDoubleComparisonOperation.GreaterOrEqual;
                                secondOperation = EnumDoubleComparisonOperation.LessOrEqual;
                                intersectionType = true;
                                break;
                            default:
                                // NotIntersects selects values below minItem or above maxItem,
                                // with IntersectionType false so either bound may match; [2, 7]
                                // over items 1, 3, 5, 9 gives < 3 or > 5, that is items 1 and 9.
                                firstOperation = EnumDoubleComparisonOperation.Less;
                                secondOperation = EnumDoubleComparisonOperation.Greater;
                                intersectionType = false;
                                break;
                        }

                        var propDefSearchMinCondition = Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, (int) firstOperation, options, new EnumPropertyValueIntProxy(minItem, _registry.CommonModelRegistry));
                        var propDefSearchMaxCondition = Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, (int) secondOperation, options, new EnumPropertyValueIntProxy(maxItem, _registry.CommonModelRegistry));
                        var propDefSearchCondition = Registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                        // Both simple conditions are attached to the complex one through their
                        // ComplexCondition, and only the complex condition is returned.
                        propDefSearchMinCondition.ComplexCondition = propDefSearchCondition;
                        propDefSearchMaxCondition.ComplexCondition = propDefSearchCondition;
                        propDefSearchCondition.IntersectionType = intersectionType;

                        return propDefSearchCondition;
                    }

                    // A non-range double, or a range used with another operation, leaves the
                    // branch with suitableValue holding doubleValue.Value.
                    break;
                }
                case IIntegerValue integerValue:
                    suitableValue = integerValue.Value;
                    break;
                case IEnumDoubleValue enumDouble:
                {
                    // A double-enum value with no item gives no condition.
                    if (enumDouble.Item == null)
                        return null;
                    suitableValue = enumDouble.Item.Value;
                    break;
                }
                default:
                    return base.MakeConditionBy(coreObjectStorageType, propertyQualifier, propertyQualifierAsDefinition, searchConditionTargetQualifier, operation, options, propertyValue);
            }

            // Each of the four switches below tests directOperation, so at most one of them sets
            // enumIntItem; an operation listed in none of them keeps a null item and its own
            // operation code.
            IEnumIntItem? enumIntItem = null;

            operationForSelect = directOperation;

            switch (directOperation)
            {
                case EnumIntComparisonOperation.Greater:
                case EnumIntComparisonOperation.GreaterOrEqual:
                {
                    // Takes the smallest item at or above the value. When that item is not about
                    // equal to the value, Greater becomes GreaterOrEqual: 2.5 over items 1, 3, 5
                    // picks 3, so "> 2.5" turns into ">= 3". A value of exactly 3 keeps "> 3".
                    enumIntItem = Items.Where(item => item.Value >= suitableValue).OrderBy(item => item.Value).FirstOrDefault();
                    // No item at or above the value means no condition.
                    if (enumIntItem == null)
                        return null;
                    if ((directOperation == EnumIntComparisonOperation.Greater) && !((double) enumIntItem.Value).AreAboutEqual(suitableValue))
                        operationForSelect = EnumIntComparisonOperation.GreaterOrEqual;
                    break;
                }
            }

            switch (directOperation)
            {
                case EnumIntComparisonOperation.Less:
                case EnumIntComparisonOperation.LessOrEqual:
                {
                    // Mirror of the Greater case: the largest item at or below the value is taken.
                    // 2.5 over items 1, 3, 5 picks 1, and Less becomes LessOrEqual 1.
                    enumIntItem = Items.Where(item => item.Value <= suitableValue).OrderByDescending(item => item.Value).FirstOrDefault();
                    if (enumIntItem == null)
                        return null;
                    if ((directOperation == EnumIntComparisonOperation.Less) && !((double) enumIntItem.Value).AreAboutEqual(suitableValue))
                        operationForSelect = EnumIntComparisonOperation.LessOrEqual;
                    break;
                }
            }
            switch (directOperation)
            {
                case EnumIntComparisonOperation.Equal:
                case EnumIntComparisonOperation.Contains:
                case EnumIntComparisonOperation.Intersects:
                    // These operations need an item about equal to the value; if none exists, null
                    // is returned.
                    enumIntItem = Items.FirstOrDefault(item => ((double) item.Value).AreAboutEqual(suitableValue));
                    if (enumIntItem == null)
                        return null;
                    break;
            }
            switch (directOperation)
            {
                case EnumIntComparisonOperation.NotEqual:
                case EnumIntComparisonOperation.NotContains:
                case EnumIntComparisonOperation.NotIntersects:
                    // For the negated operations a missing item means every stored value differs,
                    // so the operation becomes AnyValue with a null item.
                    enumIntItem = Items.FirstOrDefault(item => ((double) item.Value).AreAboutEqual(suitableValue));
                    if (enumIntItem == null)
                        operationForSelect = EnumIntComparisonOperation.AnyValue;
                    break;
            }

            // The chosen item, which may be null, travels in the proxy together with the possibly
            // adjusted operation.
            return Registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyQualifierAsDefinition, searchConditionTargetQualifier, (int) operationForSelect, options, new EnumPropertyValueIntProxy(enumIntItem, _registry.CommonModelRegistry));
        }

        public override IPropertyDefinitionMetadata Meta => _metadata ??= Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.EnumInt);


        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // The default proxy holds a detached item with value 0 and a null description.
            return new EnumPropertyValueIntProxy(new ValueEnumIntItem(0, null), _registry.CommonModelRegistry);
        }

        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // The cast throws InvalidCastException for any other proxy type; a proxy without an
            // item reads as value 0 with a null description.
            var enumPropertyValueIntProxy = (EnumPropertyValueIntProxy) valueProxy;
            var value = enumPropertyValueIntProxy.Item?.Value ?? 0;
            // An exact match on value and description wins; otherwise FindItem(value) takes the
            // first item with that value, or the first item at all, and gives null for an empty
            // list.
            var description = enumPropertyValueIntProxy.Item?.Description;
            ((IEnumIntPropertyValue) propertyValue).Value = Contains(value, description) ? FindItem(value, description) : FindItem(value);
        }

        public IEnumIntItem FindItem(int value)
        {
            // An empty list gives null; otherwise a value that has no item falls back to the first
            // item, so 7 over items 1, 3 gives 1.
            if (!Items.Any())
                return null;
            return Items.FirstOrDefault(item => item.Value == value) ?? Items.First();
        }

        public IEnumIntItem FindItem(int value, string description)
        {
            // Both value and description must match, with the description compared by ordinal
            // string equality; the fallback is the same as in the single-value overload.
            if (!Items.Any())
                return null;
            return Items.FirstOrDefault(item => (item.Value == value) && (item.Description == description)) ?? Items.First();
        }

        #region Items

        /// <summary>
        /// The stored member is created or reused through the weak reference, and its collection
        /// view over Data.Items is returned.
        /// </summary>
        public IModelCollection<IEnumIntItem> Items => CollectionWrappersFactory.EnsureStoredCollectionMember(ref _itemsMember, Data.Items, this, nameof(Items)).Collection;

        public override void ItemsMove(int startIndex, int targetIndex)
        {
            // Reorders the stored data directly and not the wrapper collection.
            Data.Items.Move(startIndex, targetIndex);
        }

        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems => Items;

        public override bool Contains(object value)
        {
            // The unboxing cast needs a boxed int; a boxed long, for example, throws
            // InvalidCastException.
            return Contains((int) value);
        }

        public override bool Contains(object value, string description)
        {
            return Contains((int) value, description);
        }

        protected override IModelCollection<IEnumWithDescriptionItem> EnumWithDescriptionItems => Items;

        public IEnumIntItem AddItem(int newValue, string newDescription)
        {
            // Creation is left to the registry, which receives this definition along with the new
            // value and description.
            return _registry.PropertyDefinitionsPackageRegistry.CreateEnumIntItem(this, newValue, newDescription);
        }

        public bool Contains(int value)
        {
            return Items.Any(t => t.Value == value);
        }

        public bool Contains(int value, string description)
        {
            return Items.Any(t => (t.Value == value) && (t.Description == description));
        }

        #endregion
    }
}
