/*
 * Builds the model definition for rich-text properties and turns search values into search
 * conditions for RTF, string, enum, set and enum-with-description definitions. Instance members
 * expose the typed data, cached metadata and value proxies, which carry both the RTF text and the
 * plain text into a property value. The static MakeConditionBy* methods read the text from an
 * IRtfValue, pick the definition's items that fit it, and ask the registry's SearchPackageRegistry
 * for one simple condition or for a complex condition that groups several. Complex conditions are
 * filled by setting each new simple condition's ComplexCondition to the group, so the group must
 * be created before its members.
 */
using Polynom.Values;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonEnumStringItem = Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringItem;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
    /// <summary>Определение свойства для Rich-текста</summary>
    public class RtfPropertyDefinition : TextBasedPropertyDefinition, IRtfPropertyDefinition
    {
        /// <summary>Конструктор определения свойства</summary>
        public RtfPropertyDefinition(IRtfPropertyDefinitionData data,IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data,registry,subscriptionsManager)
        { }

        /// <summary>
        /// Системное имя класса (CLASS_ID)
        /// </summary>
        ///<remarks>
        /// При создании "дочерних" типов они должны иметь ID класса ("CLASS_ID"), сформированный по шаблону [Системное имя класса (CLASS_ID)] + TypeGuid.ToHexString()
        ///</remarks>
        new public static string LocationClassId
        {
            // Resolves to the literal "RtfPropertyDefinitionData"; `new` hides the base static
            // member, so a caller only gets this id when accessing it through
            // RtfPropertyDefinition and not through the base type.
            get { return nameof(RtfPropertyDefinitionData); }
        }

        /// <inheritdoc/>
        new public static IRunTimeClass LocationDataRunTimeClass
        {
            get
            {
                // Delegates to the data class, so the runtime class always follows
                // RtfPropertyDefinitionData rather than this wrapper.
                return RtfPropertyDefinitionData.RunTimeClass();
            }
        }

        /// <inheritdoc/>
        public new IRtfPropertyDefinitionData Data
        {
            get
            {
              // The direct cast depends on the base keeping the IRtfPropertyDefinitionData given
              // to the constructor; any other data object would throw InvalidCastException here.
              return (IRtfPropertyDefinitionData) base.Data;
            }
        }

        /// <inheritdoc/>
        protected override ICustomCondition MakeConditionBy(CoreObjectStorageType coreObjectStorageType, IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options, IPropertyValueCommon propertyValue)
        {
            // Forwards to the overload that takes the definition and registry, passing this
            // instance as the definition; propertyQualifier and propertyQualifierAsDefinition are
            // not used on this path.
            return MakeConditionBy(coreObjectStorageType, this, searchConditionTargetQualifier, operation, options, propertyValue, Registry);
        }

        /// <inheritdoc/>
        public override IPropertyDefinitionMetadata Meta
        {
            // Lazy cache: the first read fetches the Rtf metadata from the full meta information
            // and stores it in Metadata, and later reads return the stored object; if the lookup
            // yields null, it is fetched again on every read.
            get { return Metadata ?? (Metadata = Registry.CommonModelRegistry.FullMetaInformation.GetMetadata(PropertyDefinitionType.Rtf)); }
        }

        /// <inheritdoc/>
        public override IPropertyValueProxy CreateDefaultPropertyValueProxy()
        {
            // The default proxy starts empty and holds only the common model registry;
            // AssignPropertyValueProxy later copies its contents into a property value.
            return new RtfPropertyValueProxy(Registry.CommonModelRegistry);
        }

        /// <inheritdoc/>
        public override void AssignPropertyValueProxy(IPropertyValue propertyValue, IPropertyValueProxy valueProxy)
        {
            // Both casts throw InvalidCastException if the proxy was not made by this definition
            // or the value is not an RTF value, so callers must pair them correctly.
            var proxy = (RtfPropertyValueProxy) valueProxy;
            var rtfPropertyValue = (IRtfPropertyValue)propertyValue;
            // RTF markup and plain text are copied as a pair, so the value's plain text stays in
            // step with its RTF text.
            rtfPropertyValue.RtfValue = proxy.Value;
            rtfPropertyValue.PlainText = proxy.PlainText;
        }

        /// <summary>
        ///  Создание условия c <see cref="IStringPropertyValue"/> для определения свойства со значением <see cref="IStringPropertyValue"/>
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения реквизитов сущности</param>
        /// <param name="propertyDefinition">Определение свойства, для которого создаем условие</param>
        /// <param name="searchConditionTargetQualifier">Квалификатор обекта для условия поиска</param>
        /// <param name="operation">Оператор сравнения</param>
        /// <param name="options">Параметры сравнения</param>
        /// <param name="propertyValue">Значение свойства</param>
        /// <param name="registry">Параметры модели</param>
        /// <returns>Условие</returns>
        new public static ICustomCondition MakeConditionByString(CoreObjectStorageType coreObjectStorageType, IStringPropertyDefinition propertyDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IRtfValue propertyValue, IPropertiesModelRegistry registry)
        {
            // A null IRtfValue gives a null search string instead of throwing, and the condition
            // is then built around a null value.
            var value = propertyValue != null ? propertyValue.Value : null;
            // Operation and options are cast to int and passed unchanged, so string-definition
            // search uses the same comparison the caller asked for.
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new StringPropertyValueProxy(value, registry.CommonModelRegistry));
        }

        /// <summary>
        ///  Создание условия c <see cref="IStringPropertyValue"/> для определения свойства со значением <see cref="IEnumProperty"/>
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения реквизитов сущности</param>
        /// <param name="propertyDefinition">Определение свойства, для которого создаем условие</param>
        /// <param name="searchConditionTargetQualifier">Квалификатор обекта для условия поиска</param>
        /// <param name="operation">Оператор сравнения</param>
        /// <param name="options">Параметры сравнения</param>
        /// <param name="propertyValue">Значение свойства</param>
        /// <param name="registry">Параметры модели</param>
        /// <returns>Условие</returns>
        new public static ICustomCondition MakeConditionByEnum(CoreObjectStorageType coreObjectStorageType, IEnumPropertyDefinition propertyDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IRtfValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Enum definitions cannot match text directly, so each item's value is tested against
            // the search text and the matches are turned into equality conditions.
            var value = propertyValue != null ? propertyValue.Value : null;
            var list = new List<IEnumPropertyDefinitionItem>();
            foreach (var item in propertyDefinition.Items)
            {
                // A fresh proxy for the search text is built on every iteration; only the item
                // proxy on the next line changes between items.
                StringPropertyValueProxy proxy = new StringPropertyValueProxy(value, registry.CommonModelRegistry);
                // The item's value is the left operand and the search text the right one, so
                // Suited applies the requested operation, such as BeginWith, to each item's own
                // string.
                if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, proxy))
                {
                    list.Add(item);
                }
            }

            // No fitting item means no condition; the caller receives null and must handle it.
            if (list.Count == 0)
            {
                return null;
            }
            else if (list.Count == 1)
            {
                // Once an item is picked, the condition compares the stored enum value for
                // equality with no options, because the text operation was already applied while
                // selecting items.
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None, new EnumPropertyValueProxy(new EnumItem(list.First().Value), registry.CommonModelRegistry));
            }

            // Two or more matches, for example items "Grey" and "Green" both fitting the text,
            // become one group holding an Equal condition per item.
            IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            complexCondition.IntersectionType = false; // Объединение 
            foreach (var item in list)
            {
                // Creating the simple condition and setting its ComplexCondition adds it to the
                // group; the returned child is not kept because the group owns it.
                registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None, new EnumPropertyValueProxy(new EnumItem(item.Value), registry.CommonModelRegistry)).ComplexCondition = complexCondition;
            }

            return complexCondition;
        }

        /// <summary>
        ///  Создание условия c <see cref="IStringPropertyValue"/> для определения свойства со значением <see cref="ISetPropertyValue"/>
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения реквизитов сущности</param>
        /// <param name="propertyDefinition">Определение свойства, для которого создаем условие</param>
        /// <param name="searchConditionTargetQualifier">Квалификатор обекта для условия поиска</param>
        /// <param name="operation">Оператор сравнения</param>
        /// <param name="options">Параметры сравнения</param>
        /// <param name="propertyValue">Значение свойства</param>
        /// <param name="registry">Параметры модели</param>
        /// <returns>Условие</returns>
        new public static ICustomCondition MakeConditionBySet(CoreObjectStorageType coreObjectStorageType, ISetPropertyDefinition propertyDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IRtfValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Holds the enum items passed to the set proxy; it first holds all matches and is then
            // rebuilt for each single item in the grouped branches.
            IList<EnumItem> items;

            var value = propertyValue != null ? propertyValue.Value : null;
            var list = new List<ISetPropertyDefinitionItem>();
            // When the CaseSensitive flag is set the comparison below is InvariantCulture,
            // otherwise InvariantCultureIgnoreCase; for example, "abc" then matches an item "ABC"
            // only without that flag.
            bool invariantCase = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            // Unlike the enum path, items are picked by whole-string equality for every operation;
            // BeginWith, EndWith and their negations only take effect in the conditions built
            // afterwards.
            foreach (var item in propertyDefinition.Items)
            {
                if (string.Equals(value, item.Value, invariantCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase))
                {
                    list.Add(item);
                }
            }

            items = list.Select(item => new EnumItem(item.Value)).ToList();

            switch (operation)
            {
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.BeginWith:
                case TextBasedComparisonOperation.EndWith:
                    {
                        // As in the enum path, no matching item for a positive operation yields
                        // null.
                        if (list.Count == 0)
                        {
                            return null;
                        }
                        else if (list.Count == 1)

                        {
                            // With one match the set proxy carries that single item, and the
                            // original operation and options are kept.
                            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new SetPropertyValueProxy(items, registry.CommonModelRegistry));
                        }

                        IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                        // Positive operations group single-item conditions as a union, so a set
                        // containing any of the matched items fits.
                        complexCondition.IntersectionType = false; // Объединение 
                        foreach (var item in list)
                        {
                            // Each grouped condition gets a fresh one-element list, so no
                            // condition shares the list built earlier.
                            items = new List<EnumItem>(){new EnumItem(item.Value)};
                            registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new SetPropertyValueProxy(items, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
                        }

                        return complexCondition;
                    }
                case TextBasedComparisonOperation.NotEqual:
                case TextBasedComparisonOperation.NotBeginWith:
                case TextBasedComparisonOperation.NotEndWith:
                    {
                        // For negated operations, no matching item is turned into a NullValue
                        // condition with an empty set proxy that has no registry, instead of
                        // returning null.
                        if (list.Count == 0)
                        {
                            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)TextBasedComparisonOperation.NullValue, (int)options, new SetPropertyValueProxy((ICommonModelRegistry)null));
                        }
                        else if (list.Count == 1)

                        {
                            // A single match keeps the negated operation against that one item.
                            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new SetPropertyValueProxy(items, registry.CommonModelRegistry));
                        }

                        IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                        // Negated operations are grouped as an intersection: with matches "A" and
                        // "a" and NotEqual, the result requires both NotEqual "A" and NotEqual
                        // "a".
                        complexCondition.IntersectionType = true; // Пересечение 
                        foreach (var item in list)
                        {
                            items = new List<EnumItem>(){new EnumItem(item.Value)};
                            registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new SetPropertyValueProxy(items, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
                        }

                        return complexCondition;
                    }
                default:
                    // Any other operation, including NullValue, throws ArgumentOutOfRangeException
                    // naming the operation argument.
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        ///  Создание условия c <see cref="IStringPropertyValue"/> для определения свойства со значением <see cref="IEnumWithDescriptionStringProperty"/>
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения реквизитов сущности</param>
        /// <param name="propertyDefinition">Определение свойства, для которого создаем условие</param>
        /// <param name="searchConditionTargetQualifier">Квалификатор обекта для условия поиска</param>
        /// <param name="operation">Оператор сравнения</param>
        /// <param name="options">Параметры сравнения</param>
        /// <param name="propertyValue">Значение свойства</param>
        /// <param name="registry">Параметры модели</param>
        /// <returns>Условие</returns>
        new public static ICustomCondition MakeConditionByEnumString(CoreObjectStorageType coreObjectStorageType, IEnumStringPropertyDefinition propertyDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IRtfValue propertyValue, IPropertiesModelRegistry registry)
        {
            // Same item selection as MakeConditionByEnum, but over string items that carry a
            // description.
            var value = propertyValue != null ? propertyValue.Value : null;
            var list = new List<CommonEnumStringItem>();
            foreach (var item in propertyDefinition.Items)
            {
                StringPropertyValueProxy proxy = new StringPropertyValueProxy(value, registry.CommonModelRegistry);
                if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, proxy))
                {
                    // The explicit cast throws InvalidCastException if an item of the definition
                    // is not a CommonEnumStringItem.
                    list.Add((CommonEnumStringItem)item);
                }
            }

            if (list.Count == 0)
            {
                return null;
            }
            else if (list.Count == 1)
            {
                // A single match is turned into a plain EnumItem from its value, compared with
                // Equal and no options.
                return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None, new EnumPropertyValueProxy(new EnumItem(list.First().Value), registry.CommonModelRegistry));
            }

            IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
            complexCondition.IntersectionType = false; // Объединение 
            foreach (var item in list)
            {
                // In the grouped case each condition instead gets an EnumPropertyValueStringProxy
                // built from the whole item, not only from its value.
                registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)TextBasedComparisonOperation.Equal, (int)TextBasedComparisonOptions.None, new EnumPropertyValueStringProxy(item, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
            }

            return complexCondition;
        }

        /// <summary>
        ///  Создание условия c <see cref="IStringPropertyValue"/> для определения свойства  типа <see cref="IRtfPropertyDefinition"/> со значением <see cref="IRtfValue"/>
        /// </summary>
        /// <param name="coreObjectStorageType">Тип хранения реквизитов сущности</param>
        /// <param name="propertyDefinition">Определение свойства, для которого создаем условие</param>
        /// <param name="searchConditionTargetQualifier">Квалификатор обекта для условия поиска</param>
        /// <param name="operation">Оператор сравнения</param>
        /// <param name="options">Параметры сравнения</param>
        /// <param name="propertyValue">Значение свойства</param>
        /// <param name="registry">Параметры модели</param>
        /// <returns>Условие</returns>
        public static ICustomCondition MakeConditionByRtf(CoreObjectStorageType coreObjectStorageType, IRtfPropertyDefinition propertyDefinition, ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation, TextBasedComparisonOptions options, IRtfValue propertyValue, IPropertiesModelRegistry registry)
        {
            // The IRtfValue's Value, or null when no value is given, is passed as the text to
            // compare against.
            var plainText = propertyValue != null ? propertyValue.Value : null;

            // RTF definitions need no item lookup: one simple condition is made with the caller's
            // operation and options, wrapping the text in an RtfPropertyValueProxy.
            return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier, (int)operation, (int)options, new RtfPropertyValueProxy(plainText, registry.CommonModelRegistry));
        }
    }
}
