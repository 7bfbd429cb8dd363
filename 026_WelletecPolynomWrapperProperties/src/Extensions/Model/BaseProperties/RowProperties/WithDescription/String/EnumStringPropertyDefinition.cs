using Polynom.Values;
using Welletec.Polynom.Common.Subscriptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String
{
    /// <summary>
    /// Перечислимое-текстовое свойство
    /// </summary>
    public class EnumStringPropertyDefinition : EnumWithDescriptionPropertyDefinition, IEnumStringPropertyDefinition
    {
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Held weakly so the items wrapper can be collected and rebuilt on demand by
        /// EnsureStoredCollectionMember.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IEnumStringItem>> _itemsMember;
        private IPropertyDefinitionMetadata _metadata;

        /// <summary>
        /// конструктор
        /// </summary>
        public EnumStringPropertyDefinition(IEnumStringPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        /// <summary>
        /// Идентификатор класса в репозитории (для работы через ClassDeclaration)
        /// </summary>
        public static string LocationClassId
        {
            get { return "EnumStringPropertyDefinitionData"; }
        }

        /// <summary>
        /// Начальный класс объектов рантайм-модели, с которыми работает данная обёртка, 
        /// или  первый по выборке из LocationClassRegistry.LocationClasses, если указан класс, производный от нужного
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass
        {
            get { return EnumStringPropertyDefinitionData.RunTimeClass(); }
        }

        /// <summary>
        /// Данные, обернутые этим объектом
        /// </summary>
        public new IEnumStringPropertyDefinitionData Data
        {
            get { return (IEnumStringPropertyDefinitionData)base.Data; }
        }

        /// <summary>
        /// Создаёт условие поиска, которое сопоставляет сущности, имеющие заданное значение свойства, с каким-либо типом проверки.
        /// </summary>
        /// <param name="coreObjectStorageType"></param>
        /// <param name="propertyQualifier">Определяет свойство, которое будет проверяться.</param>
        /// <param name="propertyQualifierAsDefinition">Тоже самое что и propertyQualifier, но в виде описания свойства.</param>
        /// <param name="searchConditionTargetQualifier">Уточнение области поиска.</param>
        /// <param name="operation">Оператор сравнения.</param>
        /// <param name="options"></param>
        /// <param name="propertyValue">Значение, с которым будет сравниваться свойство.</param>
        /// <returns></returns>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier,
            IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options,
            IPropertyValueCommon propertyValue)
        {
            // Search goes through the shared text-based builder, so this property is searched like
            // other text properties.
            return TextBasedPropertyDefinition.MakeConditionBy(coreObjectStorageType, this, searchConditionTargetQualifier,
                operation, options, propertyValue, Registry);
        }

        /// <summary>
        /// Свойства редактирования по умолчанию
        /// </summary>
        public override IPropertyDefinitionMetadata Meta
        {
            get
            {
                // Metadata is looked up once and cached for the lifetime of this wrapper.
                return _metadata ?? (_metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(
                           PropertyDefinitionType.EnumString));
            }
        }


        /// <summary>
        /// Создает контейнер с дефолтным значением для данного свойства
        /// </summary>
        /// <returns></returns>
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // The default proxy holds an item with null value and description; on assignment it
            // resolves to the first allowed item, if any.
            return new EnumPropertyValueStringProxy(new Welletec.Polynom.Common.Values.EnumWithDescription.String.EnumStringItem(null, null), Registry.CommonModelRegistry);
        }

        /// <summary>
        /// Присвоение прокси значения свойству объекта
        /// </summary>
        /// <param name="propertyValue"></param>
        /// <param name="valueProxy"></param>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // The cast assumes the proxy was produced for this property type, e.g. by
            // CreateDefaultPropertyValueProxy; another proxy type throws InvalidCastException. A
            // missing item or value is resolved by FindItem to the first item.
            var proxy = (EnumPropertyValueStringProxy)valueProxy;
            ((IEnumStringPropertyValue)propertyValue).Value = Contains(proxy.Item?.Value, proxy.Item?.Description) ? FindItem(proxy.Item?.Value, proxy.Item?.Description) : FindItem(proxy.Item?.Value);
        }

        /// <summary>
        ///  Поиск значения, для присвоения на случай ошибки или некорректных значений без описания
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public IEnumStringItem FindItem(string value)
        {
            // With no allowed items there is nothing to fall back to, so null is returned and the
            // property value becomes null.
            if (!Items.Any())
            {
                return null;
            }
            var item = Items.FirstOrDefault(item => item.Value == value);
            // An unknown value falls back to the first item instead of failing, so a stored value
            // is always replaced by some allowed item when any exist.
            return item ?? Items.First();
        }
        /// <summary>
        ///  Поиск значения, для присвоения на случай ошибки или некорректных значений
        /// </summary>
        /// <param name="value"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public IEnumStringItem FindItem(string value, string description)
        {
            if (!Items.Any())
            {
                return null;
            }
            // Both value and description must match; a known value with a different description
            // still falls back to the first item.
            var item = Items.FirstOrDefault(item => item.Value == value && item.Description == description);
            return item ?? Items.First();
        }

        /// <summary>
        /// Коллекция элементов
        /// </summary>
        public IModelCollection<IEnumStringItem> Items => ((IBaseCollectionWrappingMember<IEnumStringItem>)CollectionWrappersFactory.EnsureStoredCollectionMember(ref _itemsMember, Data.Items, this, nameof(Items))).Collection;
        

        /// <summary>
        /// Перемещает элемент из одного места в другое
        /// </summary>
        public override void ItemsMove(int startIndex, int targetIndex)
        {
            // Reorders the underlying data directly; indexes refer to positions in Data.Items.
            Data.Items.Move(startIndex, targetIndex);
        }

        protected override IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems => Items;

        public override bool Contains(object value)
        {
            // The cast throws InvalidCastException for non-string values; a null value passes and
            // matches items whose value is null.
            return Contains((string)value);
        }

        public override bool Contains(object value, string description)
        {
            return Contains((string)value, description);
        }

        protected override IModelCollection<IEnumWithDescriptionItem> EnumWithDescriptionItems => Items;

        /// <inheritdoc cref="IEnumStringPropertyDefinition.AddItem"/>
        public IEnumStringItem AddItem(string newValue, string newDescription)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreateEnumStringItem(this, newValue, newDescription);
        }

        /// <inheritdoc cref="IEnumStringPropertyDefinition.Contains(string)"/>
        public bool Contains(string value)
        {
            return Items.Any(t => t.Value == value);
        }

        /// <inheritdoc cref="IEnumStringPropertyDefinition.Contains(string,string)"/>
        public bool Contains(string value, string description)
        {
            return Items.Any(t => t.Value == value && t.Description == description);
        }

        public static ICustomCondition MakeConditionByString(CoreObjectStorageType coreObjectStorageType, IStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options,
            IEnumStringValue propertyValue, IPropertiesModelRegistry registry)
        {
            // A null value or a value without an item yields a null string, which is passed on to
            // the condition as is.
            var value = propertyValue?.Item?.Value;
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options,
                new StringPropertyValueProxy(value, registry.CommonModelRegistry));
        }

        public static ICustomCondition MakeConditionByEnum(CoreObjectStorageType coreObjectStorageType, IEnumPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options,
            IEnumStringValue propertyValue, IPropertiesModelRegistry registry)
        {
            var value = propertyValue?.Item?.Value;
            // Проходим по всем элементам, и для каждого симулируем проверку, проходит ли оно саму себя по критерию.
            // Чтобы правильно обрабатывались варианты вспомогательных операторов и опций.
            // Отдельно проверяем, какие проверки проходят сами по себе, формируем из них составное условие.
            var goodItems = new List<IEnumPropertyDefinitionItem>();
            // Each allowed item is tested as if it were the stored value, using the requested
            // operator and options, so operators like Contains or case options are resolved
            // against the item list before the query is built. For example, Contains "ab" over
            // items "abc", "xab", "q" keeps the first two.
            foreach (var item in propertyDefinition.Items)
            {
                var valueProxy = new StringPropertyValueProxy(value, registry.CommonModelRegistry);
                if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, valueProxy))
                {
                    goodItems.Add(item);
                }
            }
            // No item can pass, so null is returned instead of a condition; callers must handle a
            // null condition.
            if (goodItems.Count == 0)
            {
                return null;
            }

            // With exactly one match the operator has already been resolved, so plain Equal with
            // no options is enough.
            if (goodItems.Count == 1)
            {
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                    (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None,
                    new EnumPropertyValueProxy(new EnumItem(goodItems.First().Value), registry.CommonModelRegistry));
            }
            var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            // Matched items are alternatives, so their Equal conditions are joined with OR.
            complexCondition.IntersectionType = false;
            foreach (var item in goodItems)
            {
                // Each simple condition is attached to the composite by setting its
                // ComplexCondition; the returned object itself is not kept.
                registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                    (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None, new EnumPropertyValueProxy(new EnumItem(item.Value), registry.CommonModelRegistry)).ComplexCondition = complexCondition;
            }
            return complexCondition;
        }

        public static ICustomCondition MakeConditionBySet(CoreObjectStorageType coreObjectStorageType, ISetPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options,
            IEnumStringValue propertyValue, IPropertiesModelRegistry registry)
        {
            var value = propertyValue?.Item?.Value;
            // Проходим по всем элементам, и для каждого симулируем проверку, проходит ли оно саму себя по критерию.
            // Чтобы правильно обрабатывались варианты вспомогательных операторов и опций.
            // Отдельно проверяем, какие проверки проходят сами по себе, формируем из них составное условие.

            var goodItems = new List<ISetPropertyDefinitionItem>();
            // The flag is read once before the loop; when CaseSensitive is set, set items must
            // match the searched value exactly, otherwise case is ignored under the invariant
            // culture. Unlike the enum and enum-string builders, other operators are not simulated
            // here: an item qualifies only by equality, and the operator is applied later by the
            // conditions built below.
            var _ = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            foreach (var item in propertyDefinition.Items)
            {
                if (string.Equals(value, item.Value, _ ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase))
                {
                    goodItems.Add(item);
                }
            }

            var itemValues = goodItems.Select(item => new EnumItem(item.Value)).ToList();
            

            switch (operation)
            {
                // #39629 Для операторов из набора "пересечение" создаём составное условие из проверок равенства каждого проходимого элемента с его свойством.
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.HasAny:
                case TextBasedComparisonOperation.HasAnyWhole:
                    if (goodItems.Count == 0)
                    {
                        // #1037 не смогло найти сущности - они так же в запрос не попадут
                        return null;
                    }
                    if (goodItems.Count == 1)
                    {
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            (int)operation, (int)options, new SetPropertyValueProxy(itemValues, registry.CommonModelRegistry));
                    }

                    var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    // Each matched item gets its own single-element condition, so for matches "A"
                    // and "B" with HasAny the result is HasAny{A} OR HasAny{B}.
                    complexCondition.IntersectionType = false; // Условия в этом составном условии будут объединены ИЛИ
                    foreach (var item in goodItems)
                    {
                        // itemValues is rebuilt per item so every nested condition carries exactly
                        // one value; the list built before the switch is only used when a single
                        // item matched.
                        itemValues = new List<EnumItem>(){new EnumItem(item.Value)};
                        registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            (int)operation, (int)options, new SetPropertyValueProxy(itemValues, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
                    }
                    return complexCondition;
                // #39625 Для операторов из набора "вхождение" создаём составное условие из проверок вхождения каждого свойства в каждый проходимый элемент.
                case TextBasedComparisonOperation.HasAll:
                case TextBasedComparisonOperation.HasAllWhole:
                case TextBasedComparisonOperation.Contains:
                    // An empty match list is not turned into null here, unlike the intersection
                    // branch: a NotEqual condition against an empty set proxy is returned so the
                    // query still carries a condition, which the original comment expects no
                    // entity to satisfy.
                    if (goodItems.Count == 0)
                    {
                        // Если ни одно значение в списке не удовлетворило основному условию, то создадим такое условия, которого уже точно 
                        // ни одна сущность не сможет удовлетворить. Чтобы запрос возвращал 0 сущностей.
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            (int)TextBasedComparisonOperation.NotEqual, (int)options, new SetPropertyValueProxy((ICommonModelRegistry)null));
                    }
                    if (goodItems.Count == 1)
                    {
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            (int)operation, (int)options, new SetPropertyValueProxy(itemValues, registry.CommonModelRegistry));
                    }

                    var complexCondition2 = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    // Each matched item gets its own condition and all must hold, so for matches
                    // "A" and "B" with HasAll the result is HasAll{A} AND HasAll{B}.
                    complexCondition2.IntersectionType = true; // Условия в этом составном условии будут объединены И
                    foreach (var item in goodItems)
                    {
                        itemValues = new List<EnumItem>(){new EnumItem(item.Value)};
                        registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                            (int)operation, (int)options, new SetPropertyValueProxy(itemValues, registry.CommonModelRegistry)).ComplexCondition = complexCondition2;
                    }
                    return complexCondition2;

                // Any other operator is rejected because only the intersection and containment
                // groups have a meaning for set properties here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        public static ICustomCondition MakeConditionByEnumString(CoreObjectStorageType coreObjectStorageType, IEnumStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options,
            IEnumStringValue propertyValue, IPropertiesModelRegistry registry)
        {
            var value = propertyValue?.Item?.Value;
            // Проходим по всем элементам, и для каждого симулируем проверку, проходит ли оно саму себя по критерию.
            // Чтобы правильно обрабатывались варианты вспомогательных операторов и опций.
            // Отдельно проверяем, какие проверки проходят сами по себе, формируем из них составное условие.
            var goodItems = new List<IEnumStringItem>();
            // Same simulation as for plain enum properties, but the matched item objects
            // themselves are passed to the proxies, so their descriptions travel with them.
            foreach (var item in propertyDefinition.Items)
            {
                var valueProxy = new StringPropertyValueProxy(value, registry.CommonModelRegistry);
                if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, valueProxy))
                {
                    goodItems.Add(item);
                }
            }
            // No allowed item passes the check, so no condition is produced and null is returned.
            if (goodItems.Count == 0)
            {
                return null;
            }

            if (goodItems.Count == 1)
            {
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                                                     (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None,
                                                     new EnumPropertyValueStringProxy(goodItems.First(), registry.CommonModelRegistry));
            }
            var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            // Matches are alternatives and are joined with OR.
            complexCondition.IntersectionType = false;
            foreach (var item in goodItems)
            {
                registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
                   (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None,
                   new EnumPropertyValueStringProxy(item, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
            }
            return complexCondition;
        }

        public static ICustomCondition MakeConditionByRtf(CoreObjectStorageType coreObjectStorageType, IRtfPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options,
            IEnumStringValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Rich-text properties are compared directly against the item value with the caller's
            // operator and options, with no item simulation.
            var value = propertyValue?.Item?.Value;
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options,
                new RtfPropertyValueProxy(value, registry.CommonModelRegistry));
        }
    }
}
