/*
 * Turns a requested set value into search conditions for five kinds of property. Plain string and
 * RTF properties share MakeConditionBySimpleStringPresentableType and use the requested strings as
 * given. Enum, enum-string and set properties first look each requested string up in the
 * definition's item catalogue, using invariant culture, case-sensitive only when the CaseSensitive
 * option is set, so one string can hit several catalogue spellings. Each builder returns one of
 * four things: null, a NullValue condition, one simple condition, or a complex condition whose
 * children are attached by setting their ComplexCondition. Positive operations group children with
 * IntersectionType false, negated ones with IntersectionType true.
 */
using Polynom.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
    public partial class SetPropertyDefinition
    {
        /// <summary>
        /// String properties take the shared simple path: each requested string becomes a
        /// StringPropertyValueProxy with no catalogue lookup, so the strings are compared exactly
        /// as requested.
        /// </summary>
        public static ICustomCondition MakeConditionByString(
            CoreObjectStorageType coreObjectStorageType,
            IStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry)
        {
            return MakeConditionBySimpleStringPresentableType(
                coreObjectStorageType,
                propertyDefinition,
                searchConditionTargetQualifier,
                operation,
                options,
                propertyValue,
                registry,
                s => new StringPropertyValueProxy(s, registry.CommonModelRegistry));
        }

        /// <summary>
        /// Enum properties match requested strings against propertyDefinition.Items. Each
        /// comparison value is an EnumPropertyValueProxy around a new EnumItem built from a string.
        /// Equal shares a branch with IsContained, and NotEqual with IsNotContained, so the
        /// containment forms produce the same conditions as the equality forms here.
        /// </summary>
        public static ICustomCondition MakeConditionByEnum(
            CoreObjectStorageType coreObjectStorageType,
            IEnumPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry)
        {
            var requestedItems = propertyValue.SetItems;
            // Builds each comparison value; the NullValue conditions below call it with null,
            // which gives an EnumItem constructed from null.
            Func<string, IPropertyValueProxy> createProxyFunc = s => new EnumPropertyValueProxy(new EnumItem(s),
                registry.CommonModelRegistry);
            // Chooses the comparison used by every catalogue match below: InvariantCulture when
            // CaseSensitive is set, otherwise InvariantCultureIgnoreCase, under which "red"
            // matches both "Red" and "RED".
            var isCaseSensitive = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            var catalog = propertyDefinition.Items;
            switch (operation)
            {
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.IsContained:
                {
                    // Only a single requested string is compared here; two or more give null, and
                    // so does an empty request on the next line.
                    if (requestedItems.Count > 1) return null;
                    if (requestedItems.Count == 0) return null;
                    var patternItem = requestedItems.First();
                    // Gathers every catalogue item equal to the requested string. There can be
                    // more than one when case is ignored and the catalogue holds case variants, or
                    // when it holds repeated values.
                    var catalogItemMatch = catalog.Where(item => string.Equals(
                        item.Value,
                        patternItem.Value,
                        isCaseSensitive
                            ? StringComparison.InvariantCulture
                            : StringComparison.InvariantCultureIgnoreCase)).ToList();
                    // A string with no catalogue item gives null, not a condition.
                    if (catalogItemMatch.Count == 0) return null;
                    // One match gives a single Equal built from the requested string as written
                    // (patternItem.Value), so the request's own casing is what is compared.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.Equal, (int) options,
                            createProxyFunc(patternItem.Value));
                    // Several matches give one Equal child per catalogue spelling, grouped with
                    // IntersectionType false. Example: requested "red" against catalogue "Red" and
                    // "RED" ignoring case gives Equal "Red" and Equal "RED".
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    // Each child is tied to res only by assigning its ComplexCondition; the
                    // returned simple condition is not kept anywhere else.
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.NotEqual:
                case TextBasedComparisonOperation.IsNotContained:
                {
                    // For the negated forms, a request of two or more strings yields a NullValue
                    // condition with a proxy built from null, where the positive branch returned
                    // null.
                    if (requestedItems.Count > 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    // Exactly one requested string remains at this point, since both other counts
                    // returned above.
                    var patternItemForIsNotContained = requestedItems.First();
                    var catalogItemMatch = catalog.Where(item => string.Equals(
                        item.Value,
                        patternItemForIsNotContained.Value,
                        isCaseSensitive
                            ? StringComparison.InvariantCulture
                            : StringComparison.InvariantCultureIgnoreCase)).ToList();

                    // A string with no catalogue item also yields NullValue, not null.
                    if (catalogItemMatch.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    // One match gives a single NotEqual on the requested string as written.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NotEqual,
                            (int) options,
                            createProxyFunc(patternItemForIsNotContained.Value));
                    // Several case variants give NotEqual children grouped with IntersectionType
                    // true. Example: "red" against "Red" and "RED" gives NotEqual "Red" and
                    // NotEqual "RED".
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.Contains:
                {
                    // Contains accepts any number of requested strings; only an empty request
                    // gives null straight away.
                    if (requestedItems.Count == 0) return null;
                    // Pairs every requested string with every catalogue item and keeps the
                    // matching catalogue items in request order. A catalogue item matched by two
                    // requested strings, such as "red" and "RED" when ignoring case, appears twice
                    // in the list.
                    var catalogItemMatch = requestedItems.SelectMany(patternItemForContains => catalog, (patternItemForContains, item) =>
                            new
                            {
                                patternItemForContains,
                                item
                            })
                        .Where(a => string.Equals(
                            a.item.Value,
                            a.patternItemForContains.Value,
                            isCaseSensitive
                                ? StringComparison.InvariantCulture
                                : StringComparison.InvariantCultureIgnoreCase))
                        .Select(a => a.item)
                        .ToList();
                    // No requested value is in the catalogue: null.
                    if (catalogItemMatch.Count == 0) return null;
                    // Exactly one match collapses to a single Equal carrying the matched catalogue
                    // item's spelling.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.Equal,
                            (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Two or more matches give Equal children grouped with IntersectionType false.
                    // Example: requested {"Red", "Blue"}, both in the catalogue, gives Equal "Red"
                    // and Equal "Blue".
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.NotContains:
                {
                    // An empty request gives a NullValue condition with a proxy built from null.
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options,
                            createProxyFunc(null));

#pragma warning disable CA1829
                    var catalogItemMatch = requestedItems.SelectMany(patternItemForContains => catalog, (patternItemForContains, item) =>
                            new
                            {
                                patternItemForContains,
                                item
                            })
                        .Where(a => string.Equals(
                            a.item.Value,
                            a.patternItemForContains.Value,
                            isCaseSensitive
                                ? StringComparison.InvariantCulture
                                : StringComparison.InvariantCultureIgnoreCase))
                        .Select(a => a.item)
                        .ToList();
#pragma warning restore CA1829
                    // One match becomes a single NotEqual on the matched catalogue item's spelling.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NotEqual,
                            (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Reached with zero matches or with two or more. The NotEqual children are
                    // grouped with IntersectionType true, and with zero matches the loop adds
                    // none, so an empty complex condition is returned.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                // Any operation without a case above, NullValue included, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        /// Set properties compare whole sets. Each requested string is mapped to every catalogue
        /// item it matches, and every way of picking one catalogue item per string becomes a
        /// candidate set sent as a SetPropertyValueProxy of EnumItems. Each case keeps its own
        /// operation code in the conditions it emits. The cases differ in whether an unmatched
        /// string is tolerated, in what an empty result returns, and in IntersectionType.
        /// </summary>
        public static ICustomCondition MakeConditionBySet(
            CoreObjectStorageType coreObjectStorageType,
            ISetPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry)
        {
            var requestedItems = propertyValue.SetItems;
            var catalogItems = propertyDefinition.Items;
            var isCaseSensitive = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            switch (operation)
            {
                case TextBasedComparisonOperation.Equal:
                {
                    // Maps each requested item to the catalogue items it matches; an item with no
                    // match gets no key at all.
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The list is created on a key's first match and then extended through
                            // the same reference, so later matches land in the stored list.
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    // Equal requires every requested string to have a match. Example: requested
                    // {"Red", "Green"} with no "Green" in the catalogue leaves 1 key against 2
                    // items and returns null.
                    if (requestedItems.Count != dic.Count) return null;

                    // Builds the cartesian product of the match lists. Example, ignoring case:
                    // "red" maps to [Red, RED] and "blue" to [Blue], giving [[Red], [RED]] and
                    // then [[Red, Blue], [RED, Blue]]. The number of lines is the product of the
                    // list sizes, so three strings with two matches each give eight lines.
                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        // Taken once per key, before constItemLines is replaced.
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        // For the first key each match starts its own line. For later keys every
                        // existing line is extended with each match, and Union drops the item if
                        // the line already holds an equal one.
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // No lines means no keys; after the check above that happens only for an empty
                    // request, which gives null.
                    if (constItemLines.Count == 0)
                        return null;

                    // One line gives a single Equal whose proxy lists that line's catalogue
                    // spellings as new EnumItems.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give one Equal child per case-variant combination, grouped
                    // with IntersectionType false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry)).ComplexCondition = res;
                    return res;
                }

                case TextBasedComparisonOperation.NotEqual:
                {
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    // NotEqual also needs every string matched, but an unmatched one yields a
                    // NullValue condition. The cast on null selects the SetPropertyValueProxy
                    // constructor that takes only a registry.
                    if (requestedItems.Count != dic.Count)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, new SetPropertyValueProxy((ICommonModelRegistry) null));
                    // Same cartesian product as in Equal.
                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // Only an empty request reaches here with no lines; it gives NullValue rather
                    // than null.
                    if (constItemLines.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, new SetPropertyValueProxy((ICommonModelRegistry) null));
                    // One line gives a single NotEqual on that set.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give NotEqual children grouped with IntersectionType true.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry))
                            .ComplexCondition = res;
                    return res;
                }

                case TextBasedComparisonOperation.Contains:
                {
                    // Contains has no all-matched check, so unmatched strings are dropped.
                    // Example: requested {"Red", "Green"} with only "Red" in the catalogue gives a
                    // single Contains on {"Red"}.
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    // Same cartesian product as in Equal, built over the matched strings only.
                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // Null when the request was empty or none of its strings matched.
                    if (constItemLines.Count == 0)
                        return null;
                    // One line gives a single Contains carrying that set.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Contains,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give Contains children grouped with IntersectionType false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Contains,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry))
                            .ComplexCondition = res;
                    return res;
                }

                case TextBasedComparisonOperation.NotContains:
                {
                    // NotContains likewise drops unmatched strings before building lines.
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // With nothing matched, a NullValue condition with a registry-only proxy is
                    // returned instead of null.
                    if (constItemLines.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, new SetPropertyValueProxy((ICommonModelRegistry) null));
                    // One line gives a single NotContains carrying that set.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotContains,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give NotContains children grouped with IntersectionType true.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotContains,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry))
                            .ComplexCondition = res;
                    return res;
                }

                case TextBasedComparisonOperation.IsContained:
                {
                    // IsContained also drops unmatched strings and builds the same lines as
                    // Contains.
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // Null when nothing matched or the request was empty.
                    if (constItemLines.Count == 0)
                        return null;
                    // One line gives a single IsContained carrying that set.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.IsContained,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give IsContained children grouped with IntersectionType false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.IsContained,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry))
                            .ComplexCondition = res;
                    return res;
                }

                case TextBasedComparisonOperation.IsNotContained:
                {
                    // IsNotContained drops unmatched strings in the same way.
                    var dic = new Dictionary<EnumItem, List<ISetPropertyDefinitionItem>>();
                    foreach (var enumItem in requestedItems)
                    foreach (var catalogItem in catalogItems)
                        if (string.Equals(enumItem.Value,
                                catalogItem.Value,
                                isCaseSensitive
                                    ? StringComparison.InvariantCulture
                                    : StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!dic.TryGetValue(enumItem, out var list))
                                dic[enumItem] = list = new List<ISetPropertyDefinitionItem>();

                            list.Add(catalogItem);
                        }

                    var constItemLines = new List<List<ISetPropertyDefinitionItem>>();
                    foreach (var keyValuePair in dic)
                    {
                        var isFirstKey = constItemLines.Count == 0;
                        var newLines = new List<List<ISetPropertyDefinitionItem>>();
                        foreach (var constItem in keyValuePair.Value)
                        {
                            if (isFirstKey)
                                newLines.Add(new[] {constItem}.ToList());

                            else
                                newLines.AddRange(constItemLines.Select(line => line.Union([constItem]).ToList()));
                        }

                        constItemLines = newLines;
                    }

                    // With nothing matched, a NullValue condition is returned rather than null.
                    if (constItemLines.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, new SetPropertyValueProxy((ICommonModelRegistry) null));
                    // One line gives a single IsNotContained carrying that set.
                    if (constItemLines.Count == 1)
                        return registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.IsNotContained,
                                (int) options, new SetPropertyValueProxy(constItemLines.First()
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry));
                    // Several lines give IsNotContained children grouped with IntersectionType
                    // true.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var constItemLine in constItemLines)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.IsNotContained,
                                (int) options, new SetPropertyValueProxy(constItemLine
                                    .Select(item => new EnumItem(item.Value))
                                    .ToList(), registry.CommonModelRegistry))
                            .ComplexCondition = res;
                    return res;
                }

                // NullValue and any other operation without a case throw
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        /// Enum-string properties follow the same branches as enum properties. Each comparison
        /// value is an EnumPropertyValueStringProxy wrapping a catalogue item rather than a new
        /// EnumItem.
        /// </summary>
        public static ICustomCondition MakeConditionByEnumString(
            CoreObjectStorageType coreObjectStorageType,
            IEnumStringPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry)
        {
            var requestedItems = propertyValue.SetItems;
            // Finds the catalogue item with ==, an ordinal case-sensitive test. That is why the
            // branches below pass the matched item's own spelling, so the lookup succeeds even
            // when matching ignored case. A string no item equals gives null to the proxy.
            Func<string, IPropertyValueProxy> createProxyFunc = s =>
                new EnumPropertyValueStringProxy(propertyDefinition.Items
                        .FirstOrDefault(item => item.Value == s),
                    registry.CommonModelRegistry);
            var isCaseSensitive = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
            var catalog = propertyDefinition.Items;
            switch (operation)
            {
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.IsContained:
                {
                    // Exactly one requested string is required; any other count gives null.
                    if (requestedItems.Count > 1) return null;
                    if (requestedItems.Count == 0) return null;
                    var patternItem = requestedItems.First();
                    var catalogItemMatch = catalog.Where(item => string.Equals(
                        item.Value,
                        patternItem.Value,
                        isCaseSensitive
                            ? StringComparison.InvariantCulture
                            : StringComparison.InvariantCultureIgnoreCase)).ToList();
                    // A string with no catalogue item gives null.
                    if (catalogItemMatch.Count == 0) return null;
                    // One match gives Equal on the catalogue spelling. Example: requested "red"
                    // against catalogue "Red", ignoring case, compares against "Red".
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.Equal, (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Several case variants give Equal children grouped with IntersectionType
                    // false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.NotEqual:
                case TextBasedComparisonOperation.IsNotContained:
                {
                    // An empty or multi-string request gives NullValue, with a proxy built from
                    // the lookup of null.
                    if (requestedItems.Count > 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    var patternItemForIsNotContained = requestedItems.First();
                    // Same single-string catalogue match as the Equal branch.
                    var catalogItemMatch = catalog.Where(item => string.Equals(
                        item.Value,
                        patternItemForIsNotContained.Value,
                        isCaseSensitive
                            ? StringComparison.InvariantCulture
                            : StringComparison.InvariantCultureIgnoreCase)).ToList();

                    // A string with no catalogue item yields NullValue.
                    if (catalogItemMatch.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    // One match gives NotEqual on the catalogue spelling.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NotEqual,
                            (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Several case variants give NotEqual children grouped with IntersectionType
                    // true.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.Contains:
                {
                    // An empty request gives null.
                    if (requestedItems.Count == 0) return null;
                    // Pairs every requested string with every catalogue item and keeps the
                    // matching items, so an item matched twice appears twice.
                    var catalogItemMatch = requestedItems.SelectMany(patternItemForContains => catalog, (patternItemForContains, item) =>
                            new
                            {
                                patternItemForContains,
                                item
                            })
                        .Where(a => string.Equals(
                            a.item.Value,
                            a.patternItemForContains.Value,
                            isCaseSensitive
                                ? StringComparison.InvariantCulture
                                : StringComparison.InvariantCultureIgnoreCase))
                        .Select(a => a.item)
                        .ToList();
                    // No matches give null; one match gives Equal on the catalogue spelling.
                    if (catalogItemMatch.Count == 0) return null;
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.Equal,
                            (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Several matches give Equal children grouped with IntersectionType false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                case TextBasedComparisonOperation.NotContains:
                {
                    // An empty request gives a NullValue condition.
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options,
                            createProxyFunc(null));

#pragma warning disable CA1829
                    // Same pairing as in Contains.
                    var catalogItemMatch = requestedItems.SelectMany(patternItemForContains => catalog, (patternItemForContains, item) =>
                            new
                            {
                                patternItemForContains,
                                item
                            })
                        .Where(a => string.Equals(
                            a.item.Value,
                            a.patternItemForContains.Value,
                            isCaseSensitive
                                ? StringComparison.InvariantCulture
                                : StringComparison.InvariantCultureIgnoreCase))
                        .Select(a => a.item)
                        .ToList();
#pragma warning restore CA1829
                    // One match gives NotEqual on the catalogue spelling.
                    if (catalogItemMatch.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NotEqual,
                            (int) options,
                            createProxyFunc(catalogItemMatch.First().Value));
                    // Reached with zero or several matches; with zero the loop adds no children
                    // and an empty complex condition with IntersectionType true is returned.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = true;
                    foreach (var itemMatch in catalogItemMatch)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options,
                                createProxyFunc(itemMatch.Value))
                            .ComplexCondition = res;
                    return res;
                }
                // Any other operation throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        /// RTF properties take the shared simple path, with each requested string wrapped in an
        /// RtfPropertyValueProxy.
        /// </summary>
        public static ICustomCondition MakeConditionByRtf(
            CoreObjectStorageType coreObjectStorageType,
            IRtfPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry)
        {
            return MakeConditionBySimpleStringPresentableType(
                coreObjectStorageType,
                propertyDefinition,
                searchConditionTargetQualifier,
                operation,
                options,
                propertyValue,
                registry,
                s => new RtfPropertyValueProxy(s, registry.CommonModelRegistry));
        }

        /// <summary>
        /// Shared by string and RTF properties. Requested strings are used exactly as given, with
        /// no catalogue and no case matching here. createProxyFunc turns each string, or null for
        /// NullValue conditions, into the comparison value, and options are passed through
        /// unchanged.
        /// </summary>
        public static ICustomCondition MakeConditionBySimpleStringPresentableType(
            CoreObjectStorageType coreObjectStorageType,
            IPropertyDefinition propertyDefinition,
            ISearchConditionTargetQualifier searchConditionTargetQualifier,
            TextBasedComparisonOperation operation,
            TextBasedComparisonOptions options,
            ISetValue propertyValue,
            IPropertiesModelRegistry registry,
            Func<string, IPropertyValueProxy> createProxyFunc)
        {
            var requestedItems = propertyValue.SetItems;
            switch (operation)
            {
                // Equal and Contains keep their own operation code but need exactly one requested
                // string; any other count gives null.
                case TextBasedComparisonOperation.Equal:
                case TextBasedComparisonOperation.Contains:
                    if (requestedItems.Count > 1) return null;
                    if (requestedItems.Count == 0) return null;
                    return registry.SearchPackageRegistry.CreateSimpleCondition(
                        coreObjectStorageType, propertyDefinition,
                        searchConditionTargetQualifier, (int) operation,
                        (int) options, createProxyFunc(requestedItems.First().Value));
                // NotEqual and NotContains also need exactly one string, but any other count
                // yields NullValue instead.
                case TextBasedComparisonOperation.NotEqual:
                case TextBasedComparisonOperation.NotContains:
                    if (requestedItems.Count > 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType, propertyDefinition,
                            searchConditionTargetQualifier, (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType, propertyDefinition,
                            searchConditionTargetQualifier, (int) TextBasedComparisonOperation.NullValue,
                            (int) options, createProxyFunc(null)
                        );
                    // The single requested string is compared with the caller's operation code
                    // unchanged.
                    return registry.SearchPackageRegistry.CreateSimpleCondition(
                        coreObjectStorageType, propertyDefinition,
                        searchConditionTargetQualifier, (int) operation, (int) options,
                        createProxyFunc(requestedItems.First().Value));

                // IsContained is expressed through Equal: no strings give null, one gives a single
                // Equal, and several give one Equal child per string.
                case TextBasedComparisonOperation.IsContained:
                    if (requestedItems.Count == 0) return null;
                    if (requestedItems.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.Equal,
                            (int) options,
                            createProxyFunc(requestedItems.First().Value));
                    // Example: requested {"a", "b"} gives Equal "a" and Equal "b" grouped with
                    // IntersectionType false.
                    var res = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    res.IntersectionType = false;
                    foreach (var item in requestedItems)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(
                                coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.Equal,
                                (int) options,
                                createProxyFunc(item.Value))
                            .ComplexCondition = res;
                    return res;

                // IsNotContained is expressed through NotEqual: no strings give NullValue, one
                // gives a single NotEqual, and several give one NotEqual child per string.
                case TextBasedComparisonOperation.IsNotContained:
                    if (requestedItems.Count == 0)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NullValue,
                            (int) options,
                            createProxyFunc(null));
                    if (requestedItems.Count == 1)
                        return registry.SearchPackageRegistry.CreateSimpleCondition(
                            coreObjectStorageType,
                            propertyDefinition,
                            searchConditionTargetQualifier,
                            (int) TextBasedComparisonOperation.NotEqual,
                            (int) options,
                            createProxyFunc(requestedItems.First().Value));
                    // The NotEqual children are grouped with IntersectionType true; {"a", "b"}
                    // gives NotEqual "a" and NotEqual "b".
                    var complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
                    complexCondition.IntersectionType = true;
                    foreach (var item in requestedItems)
                        registry.SearchPackageRegistry
                            .CreateSimpleCondition(
                                coreObjectStorageType,
                                propertyDefinition,
                                searchConditionTargetQualifier,
                                (int) TextBasedComparisonOperation.NotEqual,
                                (int) options,
                                createProxyFunc(item.Value))
                            .ComplexCondition = complexCondition;
                    return complexCondition;

                // NullValue and any other operation without a case throw
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }
    }
}
