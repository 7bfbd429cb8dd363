/*
 * Builds search queries and conditions for string-valued properties. GetQuickSearchQuery turns a
 * value proxy plus integer operation and option codes into a query on
 * StringPropertyValueData.Value, and wraps the text in % for the LIKE-based operations. The static
 * MakeConditionBy* helpers turn a text comparison into conditions for string, enum, set,
 * enum-string and RTF definitions, all created through registry.SearchPackageRegistry. For enum,
 * set and enum-string definitions the text is compared in memory against each defined item. The
 * matching items then become either one simple condition or a complex condition whose children
 * join it by setting their ComplexCondition property.
 */
using Polynom.Values;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.String;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;

public partial class StringPropertyDefinition {
	#region Имплементация IStringPropertyDefinition

	/// <summary>
	/// Hard cast: it relies on the data given to the constructor being
	/// IStringPropertyDefinitionData, and any other type throws InvalidCastException.
	/// </summary>
	public new IStringPropertyDefinitionData Data => (IStringPropertyDefinitionData)base.Data;

	/// <summary>
	/// Looked up once and cached in Metadata through ??=, so later reads skip the registry.
	/// </summary>
	public override IPropertyDefinitionMetadata Meta => Metadata ??= Registry.CommonModelRegistry.FullMetaInformation
		.GetMetadata(PropertyDefinitionType.String);

	public override IPropertyValueProxy CreateDefaultPropertyValueProxy () => new StringPropertyValueProxy(Registry.CommonModelRegistry);

	/// <summary>
	/// valueProxy must be a StringPropertyValueProxy and propertyValue an IStringPropertyValue, or
	/// the casts throw.
	/// </summary>
	public override void AssignPropertyValueProxy (IPropertyValue propertyValue, IPropertyValueProxy valueProxy) {
		StringPropertyValueProxy stringValueProxy = (StringPropertyValueProxy)valueProxy;
		((IStringPropertyValue)propertyValue).Value = stringValueProxy.Value;
	}

	/// <summary>
	/// Returns null when there is nothing to query: no proxy, a null proxy, or an operation this
	/// quick search does not translate. operation and options carry StringBasedComparisonOperation
	/// and StringBasedComparisonOptions values as ints.
	/// </summary>
	public override ISearchQuery GetQuickSearchQuery (IPropertyValueProxy proxy, int operation, int options) {
		if (proxy == null || proxy.IsNull) {
			return null;
		}

		// Case sensitivity is opt-in: unless the CaseSensitive flag is set, the finished query is
		// wrapped with IgnoreCase at the end.
		bool caseInsensitive = !((StringBasedComparisonOptions)options).HasFlag(StringBasedComparisonOptions.CaseSensitive);

		StringBasedComparisonOperation typedOperation = (StringBasedComparisonOperation)operation;
		string stringValue = ((StringPropertyValueProxy)proxy).Value;

		string value;
		ComparisonMethod comparisonMethod;

		switch (typedOperation) {
			case StringBasedComparisonOperation.Match:
				value = stringValue;
				comparisonMethod = ComparisonMethod.Operator;
				break;
			case StringBasedComparisonOperation.Equal:
				value = stringValue;
				comparisonMethod = ComparisonMethod.IsEqual;
				break;
			case StringBasedComparisonOperation.NotEqual:
				value = stringValue;
				comparisonMethod = ComparisonMethod.IsNotEqual;
				break;
			// Contains and Like build the same pattern: "abc" becomes "%abc%", so any stored value
			// holding abc anywhere qualifies.
			case StringBasedComparisonOperation.Contains:
			case StringBasedComparisonOperation.Like:
				value = $"%{stringValue}%";
				comparisonMethod = ComparisonMethod.LikeOperator;
				break;
			// "abc" becomes "abc%", so the stored value must begin with abc.
			case StringBasedComparisonOperation.StartsWith:
				value = $"{stringValue}%";
				comparisonMethod = ComparisonMethod.LikeOperator;
				break;
			// "abc" becomes "%abc", so the stored value must end with abc.
			case StringBasedComparisonOperation.EndsWith:
				value = $"%{stringValue}";
				comparisonMethod = ComparisonMethod.LikeOperator;
				break;
			case StringBasedComparisonOperation.MatchNot:
				value = stringValue;
				comparisonMethod = ComparisonMethod.OperatorNot;
				break;
			// Negated form of the Contains pattern: "abc" becomes "%abc%" under LikeOperatorNot.
			case StringBasedComparisonOperation.NotContains:
			case StringBasedComparisonOperation.NotLike:
				value = $"%{stringValue}%";
				comparisonMethod = ComparisonMethod.LikeOperatorNot;
				break;
			// These operations do not compare against the proxy's text in this method, so no quick
			// query is built.
			case StringBasedComparisonOperation.IsNull:
			case StringBasedComparisonOperation.IsNullOrEmpty:
			case StringBasedComparisonOperation.IsUnassigned:
			case StringBasedComparisonOperation.SetContains:
			case StringBasedComparisonOperation.SetContainsAll:
				return null;
			// Any operation code not listed above throws.
			default:
				throw new ArgumentOutOfRangeException();
		}

		// Starts from this definition's default query and filters the Value member of
		// StringPropertyValueData.
		ISearchQuery query = GetDefaultSearchQuery().Where(typeof(StringPropertyValueData), nameof(StringPropertyValueData.Value),
			comparisonMethod, value);

		return caseInsensitive ? query.IgnoreCase() : query;
	}

	#endregion

	#region Внутренние методы класса

	/// <summary>
	/// Delegates to the shared TextBasedPropertyDefinition dispatcher with this as the definition.
	/// propertyQualifier and propertyQualifierAsDefinition are not passed on.
	/// </summary>
	protected override ICustomCondition MakeConditionBy (CoreObjectStorageType coreObjectStorageType,
		IPropertyQualifier propertyQualifier, IPropertyDefinition propertyQualifierAsDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, int options,
		IPropertyValueCommon propertyValue) => TextBasedPropertyDefinition.MakeConditionBy(coreObjectStorageType, this, searchConditionTargetQualifier,
		operation, options, propertyValue, Registry);

	/// <summary>
	/// Plain string case: the text, or null when propertyValue is null, goes into a
	/// StringPropertyValueProxy, and operation and options pass through unchanged.
	/// </summary>
	public static ICustomCondition MakeConditionByString (CoreObjectStorageType coreObjectStorageType, IStringPropertyDefinition propertyDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation,
		TextBasedComparisonOptions options, IStringValue propertyValue, IPropertiesModelRegistry registry) {
		string stringValue = propertyValue?.Value;
		return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
			(int)operation, (int)options, new StringPropertyValueProxy(stringValue, registry.CommonModelRegistry));
	}

	/// <summary>
	/// Enum case: each defined item is tested in memory with the proxy's Suited method, and the
	/// search then asks only for exact Match on the items that passed. For example, two suited
	/// items give a complex condition with two Match children.
	/// </summary>
	public static ICustomCondition MakeConditionByEnum (CoreObjectStorageType coreObjectStorageType, IEnumPropertyDefinition propertyDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation,
		TextBasedComparisonOptions options, IStringValue propertyValue, IPropertiesModelRegistry registry) {
		string stringValue = propertyValue?.Value;

		List<IEnumPropertyDefinitionItem> suitedItems = new List<IEnumPropertyDefinitionItem>();
		foreach (IEnumPropertyDefinitionItem item in propertyDefinition.Items) {
			// A fresh proxy for the search text is built on each pass.
			StringPropertyValueProxy itemValueProxy = new StringPropertyValueProxy(stringValue, registry.CommonModelRegistry);
			// The item's value is the receiver and the search text is the argument of Suited.
			if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, itemValueProxy)) {
				suitedItems.Add(item);
			}
		}

		// No defined item fits, so no condition is built and the caller gets null.
		if (suitedItems.Count == 0) {
			return null;
		}

		// Exactly one item fits: a single Match condition with no options, because case and
		// operation were already applied in memory.
		if (suitedItems.Count == 1) {
			return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
				(int)TextBasedComparisonOperation.Match, (int)TextBasedComparisonOptions.None,
				new EnumPropertyValueProxy(new EnumItem(suitedItems.First().Value), registry.CommonModelRegistry));
		}

		IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
		// false for the positive-match groups here and in the set Match branch; the negated set
		// branch uses true.
		complexCondition.IntersectionType = false;
		// CreateSimpleCondition's result is kept only to attach it to the complex condition
		// through ComplexCondition.
		foreach (IEnumPropertyDefinitionItem suitedItem in suitedItems) {
			registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
				(int)TextBasedComparisonOperation.Match, (int)TextBasedComparisonOptions.None,
				new EnumPropertyValueProxy(new EnumItem(suitedItem.Value),
					registry.CommonModelRegistry)).ComplexCondition = complexCondition;
		}

		return complexCondition;
	}

	/// <summary>
	/// Set case: an item fits only when the whole text equals its value, using invariant culture
	/// and ignoring case unless CaseSensitive is set. Unlike the enum case, the original operation
	/// and options are kept in the emitted conditions.
	/// </summary>
	public static ICustomCondition MakeConditionBySet (CoreObjectStorageType coreObjectStorageType, ISetPropertyDefinition propertyDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation,
		TextBasedComparisonOptions options, IStringValue propertyValue, IPropertiesModelRegistry registry) {
		string stringValue = propertyValue?.Value;

		List<ISetPropertyDefinitionItem> suitedItems = new List<ISetPropertyDefinitionItem>();
		bool caseSensitive = options.HasFlag(TextBasedComparisonOptions.CaseSensitive);
		foreach (ISetPropertyDefinitionItem item in propertyDefinition.Items) {
			// For example, "blue" equals item "Blue" unless CaseSensitive is set. A null search
			// text matches only items whose value is null.
			if (string.Equals(stringValue, item.Value, caseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase)) {
				suitedItems.Add(item);
			}
		}

		// Built before the switch for the single-match paths, then reassigned to one-item lists
		// inside the loops.
		List<EnumItem> enumItems = suitedItems.Select(item => new EnumItem(item.Value)).ToList();
		switch (operation) {
			case TextBasedComparisonOperation.Match:
			case TextBasedComparisonOperation.MatchAll:
			case TextBasedComparisonOperation.MatchAny: {
				if (suitedItems.Count == 0) {
					return null;
				}

				// Here enumItems holds exactly the one matching item.
				if (suitedItems.Count == 1) {
					return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
						searchConditionTargetQualifier, (int)operation, (int)options,
						new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
				}

				IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
				complexCondition.IntersectionType = false;
				foreach (ISetPropertyDefinitionItem suitedItem in suitedItems) {
					enumItems = new List<EnumItem> { new EnumItem(suitedItem.Value) };
					registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
						(int)operation, (int)options, new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
				}

				return complexCondition;
			}
			case TextBasedComparisonOperation.MatchNot:
			case TextBasedComparisonOperation.MatchNotAll:
			case TextBasedComparisonOperation.MatchNotAny: {
				// No defined item matches, so there is nothing to exclude, and a NullValue
				// condition is built with a proxy created without a registry.
				if (suitedItems.Count == 0) {
					return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
						searchConditionTargetQualifier, (int)TextBasedComparisonOperation.NullValue, (int)options,
						new SetPropertyValueProxy((ICommonModelRegistry)null));
				}

				if (suitedItems.Count == 1) {
					return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
						searchConditionTargetQualifier, (int)operation, (int)options,
						new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry));
				}

				IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
				// true here: each child excludes one item, and the group joins those exclusions.
				complexCondition.IntersectionType = true;
				foreach (ISetPropertyDefinitionItem suitedItem in suitedItems) {
					enumItems = new List<EnumItem> { new EnumItem(suitedItem.Value) };
					registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
						(int)operation, (int)options, new SetPropertyValueProxy(enumItems, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
				}

				return complexCondition;
			}
			// Any other TextBasedComparisonOperation value throws with the operation named.
			default:
				throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
		}
	}

	/// <summary>
	/// Same flow as the enum case, except the proxies carry the IEnumStringItem itself through
	/// EnumPropertyValueStringProxy.
	/// </summary>
	public static ICustomCondition MakeConditionByEnumString (CoreObjectStorageType coreObjectStorageType, IEnumStringPropertyDefinition propertyDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation,
		TextBasedComparisonOptions options, IStringValue propertyValue, IPropertiesModelRegistry registry) {
		string stringValue = propertyValue?.Value;

		List<IEnumStringItem> suitedItems = new List<IEnumStringItem>();
		foreach (IEnumStringItem item in propertyDefinition.Items) {
			StringPropertyValueProxy itemValueProxy = new StringPropertyValueProxy(stringValue, registry.CommonModelRegistry);
			if (new StringPropertyValueProxy(item.Value, registry.CommonModelRegistry).Suited((int)operation, (int)options, itemValueProxy)) {
				suitedItems.Add(item);
			}
		}

		if (suitedItems.Count == 0) {
			return null;
		}

		if (suitedItems.Count == 1) {
			return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
				(int)TextBasedComparisonOperation.Match, (int)TextBasedComparisonOptions.None,
				new EnumPropertyValueStringProxy(suitedItems.First(), registry.CommonModelRegistry));
		}

		IComplexCondition complexCondition = registry.SearchPackageRegistry.CreateComplexCondition(coreObjectStorageType);
		complexCondition.IntersectionType = false;
		foreach (IEnumStringItem suitedItem in suitedItems) {
			registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition, searchConditionTargetQualifier,
				(int)TextBasedComparisonOperation.Match, (int)TextBasedComparisonOptions.None,
				new EnumPropertyValueStringProxy(suitedItem, registry.CommonModelRegistry)).ComplexCondition = complexCondition;
		}

		return complexCondition;
	}

	/// <summary>
	/// RTF case: no item expansion, just one condition over an RtfPropertyValueProxy holding the
	/// text.
	/// </summary>
	public static ICustomCondition MakeConditionByRtf (CoreObjectStorageType coreObjectStorageType, IRtfPropertyDefinition propertyDefinition,
		ISearchConditionTargetQualifier searchConditionTargetQualifier, TextBasedComparisonOperation operation,
		TextBasedComparisonOptions options, IStringValue propertyValue, IPropertiesModelRegistry registry) {
		string stringValue = propertyValue?.Value;

		return registry.SearchPackageRegistry.CreateSimpleCondition(coreObjectStorageType, propertyDefinition,
			searchConditionTargetQualifier, (int)operation, (int)options, new RtfPropertyValueProxy(stringValue, registry.CommonModelRegistry));
	}

	#endregion
}
