/*
 * Finds or filters property owners whose value of one property definition meets a comparison
 * condition given by Operation, Options and an assigned value. Search<T> turns these into a
 * WorkCondition, builds SearchPropertyInfo entries (the contract property sources to check, or the
 * definition itself), and then streams owners. The owners come from direct values, concept values,
 * default-if-empty sources and owners lacking a value, with duplicates removed by identifier.
 * Contains instead takes given scope items and keeps those whose own properties match, storing its
 * per-condition setup in the session cache. IntersectScope, when set, further narrows both paths,
 * and aggregate operations first collect all matches and then keep only those equal to the
 * aggregate result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

/// <summary>
/// Свойство для поиска с условием, сконфигурированным через объект сравнения.
/// </summary>
public class PropertyConditionScope : IDisposable
{
	/// <summary>
	/// Source of every lookup: ownership, concepts and contracts registries, the object id
	/// generator and the main objects filter.
	/// </summary>
	private readonly IPropertiesModelRegistry _registry;
	/// <summary>
	/// Set at the start of each Search&lt;T&gt; enumeration from T, and read by the owner type
	/// filters in the search helpers, so those helpers give correct results only when reached
	/// through Search.
	/// </summary>
	private PropertyOwnerType _ownerType;
	/// <summary>
	/// Lets Dispose run its body once, so the cache is disposed a single time.
	/// </summary>
	private bool _disposed;

#region CompareInformation

	/// <summary>
	/// Passed to IntersectScope.GetOwnerIdentifiers each time the valid owner set is built, and
	/// disposed together with this object.
	/// </summary>
	readonly ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> _cache = new();
	/// <summary>
	/// When false, Search returns matches without consulting the main objects filter. Only the
	/// first constructor assigns it; the one built from a condition keeps the initial true.
	/// </summary>
	private readonly bool _useApplicability = true;

	/// <summary>
	/// Builds the condition from explicit parts; SearchConditionTargetQualifier is null and
	/// IntersectScope stays unset, so no intersect narrowing or nested table row check applies.
	/// </summary>
	public PropertyConditionScope(IPropertiesModelRegistry registry, IContract contract, IPropertyDefinition propertyDefinition, int operation, int options, IPropertyValueProxy proxy, bool useApplicability)
	{
		PropertyDefinition = propertyDefinition;
		ConditionContract = contract;
		SearchConditionTargetQualifier = null;
		Operation = operation;
		Options = options;
		AssignedPropertyValue = proxy;
		_registry = registry;
		_useApplicability = useApplicability;
	}

	/// <summary>
	/// Builds the condition from a simple condition; the explicit cast means a condition that is
	/// not also an ICustomCondition throws InvalidCastException here.
	/// </summary>
	public PropertyConditionScope(ISimpleCondition simpleCondition, IPropertiesModelRegistry registry)
	{
		PropertyDefinition = simpleCondition.Definition;
		ConditionContract = simpleCondition.Contract;
		SearchConditionTargetQualifier = simpleCondition.SearchConditionTargetQualifier;
		Operation = simpleCondition.Operation;
		Options = simpleCondition.Options;
		// An absent assigned value gives a null proxy, which WorkCondition treats as a search for
		// missing values.
		AssignedPropertyValue = simpleCondition.AssignedPropValueProperty.Value?.ToProxy();
		IntersectScope = ((ICustomCondition)simpleCondition).IntersectScope;
		_registry = registry;
	}

	/// <summary>
	/// Свойство, в котором происходит проверка.
	/// </summary>
	public IPropertyDefinition PropertyDefinition { get; }

	/// <summary>
	/// Тип, по которому происходит поиск.
	/// </summary>
	public ISearchConditionTargetQualifier SearchConditionTargetQualifier { get; }

	/// <summary>
	/// Значение свойства для сравнения.
	/// </summary>
	public IPropertyValueProxy AssignedPropertyValue { get; }

	/// <summary>
	/// Контракт, с которым сравнивается проверяемое свойство.
	/// </summary>
	public IContract ConditionContract { get; }

	/// <summary>
	/// Целочисленный тип операции сравнения для данного условия.
	/// </summary>
	public int Operation { get; }

	/// <summary>
	/// Целочисленный тип опций сравнения для данного условия.
	/// </summary>
	public int Options { get; }

	/// <summary>
	/// Коллекция владельцев, удовлетворяющих специфичной для данного условия проверке.
	/// </summary>
	public IPropertyOwnerScope IntersectScope { get;}

#endregion

	/// <summary>
	/// Three-way match test. An any-value condition matches any non-null value, a null-value
	/// condition matches only null, and otherwise the value's own Suited comparison decides, with
	/// null counting as no match. For example, a null value fails "any value" but passes "null
	/// value".
	/// </summary>
	private static bool Suited(WorkCondition workCondition, IPropertyValueCommon propertyValue)
	{
		return workCondition.IsAnyValue
				   ? propertyValue != null
				   : (workCondition.IsNullValue
						  ? propertyValue == null
						  : (propertyValue?.Suited(workCondition.ComparisonOperation, workCondition.Options, workCondition.Proxy) ?? false));
	}

	/// <summary>
	/// All realizers of the contract, kept only when their owner fits the type set by Search.
	/// </summary>
	private IEnumerable<ContractRealizerItem> GetAllContractRealizersItems(IContract contract)
	{
		return _ownerType.FilterByType(_registry.GetAllContractRealizers(contract));
	}

	/// <summary>
	/// Splits the conditions. Those not asking for a missing value go to the value search; if at
	/// least one asks for a missing value, owners without a value are appended. For example,
	/// conditions [equals 5, null] run the value search with [equals 5] and then the null search.
	/// </summary>
	private IEnumerable<IPropertyOwnerScopeItem> SearchAnyConceptualProperties<T>(WorkCondition[] workConditions, IList<SearchPropertyInfo> searchPropertyInfos, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		var valuedWorkConditions = workConditions.Where(workCondition => !workCondition.IsNullValue).ToArray();
		foreach (var item in SearchConceptualPropertiesWithValue<T>(valuedWorkConditions, searchPropertyInfos, scopeTemporaryCacheInformation))
		{
			yield return item;
		}

		var noValueWorkConditions = workConditions.Any(workCondition => workCondition.IsNullValue);
		if (!noValueWorkConditions)
		{
			yield break;
		}

		foreach (var item in SearchConceptualPropertiesNullValue<T>(searchPropertyInfos, scopeTemporaryCacheInformation))
		{
			yield return item;
		}
	}

	/// <summary>
	/// Получает структуру данных, содержащую множества контрактов <see cref="IContract"/> и идентификаторов <see cref="IConceptPropertySource"/> для поиска любых свойств владельцев.
	/// </summary>
	/// <returns>Структура данных, содержащая множества контрактов <see cref="IContract"/> и идентификаторов <see cref="IConceptPropertySource"/> для поиска любых свойств владельцев.</returns>
	private IList<SearchPropertyInfo> GetSearchPropertyInfos()
	{
		var searchPropertyInfos = new List<SearchPropertyInfo>();
		// With a contract given, one search info is made for each property qualifier the ownership
		// registry detects for that contract and definition.
		if (ConditionContract != null)
		{
			/* Если указан контракт, то список свойств владельцев, которые проверяются, состоит из совпадающих с указанным свойств. */
			foreach (var propertyQualifier in _registry.OwnershipPackageRegistry.DetectPropertyQualifiers(ConditionContract, PropertyDefinition))
			{
				searchPropertyInfos.Add(new SearchPropertyInfo(propertyQualifier, _registry, SearchConditionTargetQualifier));
			}
		}
		else
		{
			/* Если контракт не указан , то берутся свойства, определяющие свойство данного свойства, и само свойство. */
			searchPropertyInfos = new List<SearchPropertyInfo>();
			// Called before the loop, whose SearchPropertyInfo constructor reads each source's
			// ContractPropertySources.
			_registry.FetchRoleObjects(PropertyDefinition.InPropertySources, PropertySourceData.RoleContractPropertySources);
			foreach (var propertySource in PropertyDefinition.InPropertySources)
			{
				searchPropertyInfos.Add(new SearchPropertyInfo(propertySource, SearchConditionTargetQualifier));
			}

			// The definition itself is appended last; its info uses the OwnConcept contract, so
			// values set directly on owners are searched too.
			searchPropertyInfos.Add(new SearchPropertyInfo(PropertyDefinition, _registry, SearchConditionTargetQualifier));
		}

		return searchPropertyInfos;
	}

	/// <summary>
	/// Returns nothing when there is no search info. Otherwise it streams owners from every info,
	/// keeping only the first item per identifier, since one owner can be found through several
	/// sources or through both value and default paths.
	/// </summary>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptualProperties<T>(WorkCondition[] workConditions, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		var searchPropertyInfos = GetSearchPropertyInfos();
		if (searchPropertyInfos.Count == 0)
		{
			yield break;
		}

		var outScopeItems = new HashSet<CoreObjectIdentifier>();
		var searchProperties = SearchAnyConceptualProperties<T>(workConditions, searchPropertyInfos, scopeTemporaryCacheInformation);
		foreach (var propertyOwnerScopeItem in searchProperties)
		{
			if (!outScopeItems.Add(propertyOwnerScopeItem.Identifier))
			{
				continue;
			}
			yield return propertyOwnerScopeItem;
		}
	}

	/// <summary>
	/// Найти реализаторы контракта, для которых проверяемое свойство предполагает наличие значения свойства.
	/// </summary>
	/// <param name="contract">Контракт, для которого необходимо найти реализаторы.</param>
	/// <returns>Список реализаторов контракта, для которых проверяемое свойство предполагает наличие значения свойства.</returns>
	private IEnumerable<ContractRealizerItem> GetAssignedConceptualItems(IContract contract)
	{
		// Owners that hold an assigned value of the definition under this contract; dead ones are
		// dropped.
		var expectedToHaveAssignedPropertyValueOwners = _registry.OwnershipPackageRegistry
			.GetAssignedPropertyValueOwners(contract, PropertyDefinition)
			.Where(t => t.IsAlive);
		// Wrapped the same way as in GetAllContractRealizersItems so the caller can subtract them
		// from the set of all realizers.
		return _ownerType
			.FilterByType(expectedToHaveAssignedPropertyValueOwners.Select(t => new ContractRealizerItem(contract.Id, new PropertyOwnerScopeItem(t, ObjectIdGenerator))));
	}

	/// <summary>
	/// Owners with no value for one search info, found as all realizers of the valid contracts
	/// minus those holding an assigned value. For example, realizers {A, B, C} with B assigned
	/// leaves {A, C}. Each survivor then passes the IntersectScope filters before it is yielded.
	/// </summary>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptualPropertiesNullValue<T>(SearchPropertyInfo searchPropertyInfo, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		var conceptualItems = new HashSet<ContractRealizerItem>();
		var validOwnerIdentifiers = GetValidOwnerIdentifiers<T>(scopeTemporaryCacheInformation);
		foreach (var contract in searchPropertyInfo.ValidContracts)
		{
			conceptualItems.UnionWith(GetAllContractRealizersItems(contract));
		}

		// The subtraction runs only after every union is complete.
		foreach (var contract in searchPropertyInfo.ValidContracts)
		{
			conceptualItems.ExceptWith(GetAssignedConceptualItems(contract));
		}

		foreach (var conceptualItem in conceptualItems)
		{
			var conceptualScopeItem = conceptualItem.Item;
			// With an intersect restriction, owners outside the valid identifier set are skipped,
			// except added owners, which are not in the precomputed set and are checked one by one
			// below.
			if (validOwnerIdentifiers != null
				&& conceptualScopeItem.PropertyOwner.ObjectState != ObjectState.Added
				&& !validOwnerIdentifiers.Contains(conceptualScopeItem.Identifier))
			{
				continue;
			}

			// Records which qualifiers matched so callers and merged scope items know the source
			// of the hit.
			conceptualScopeItem.PropertyQualifiers = new PropertyQualifiers(GetPropertyQualifiers(searchPropertyInfo));
			if (IntersectScope != null)
			{
				// Added owners and link instances are checked against IntersectScope individually;
				// only what it returns is yielded, and the continue keeps the unchecked item from
				// being yielded as well.
				if (conceptualScopeItem.PropertyOwner.ObjectState == ObjectState.Added || conceptualScopeItem.PropertyOwner is ILinkInstance)
				{
					var yieldReturn = IntersectScope.Contains(new List<IPropertyOwnerScopeItem> { conceptualScopeItem }, scopeTemporaryCacheInformation);
					foreach (var scopeItem in yieldReturn)
					{
						yield return scopeItem;
					}
					continue;
				}
			}

			yield return conceptualScopeItem;
		}
	}

	/// <summary>
	/// Поиск концептологических свойств владельцев, для которых значения концептологических свойств не определены.
	/// </summary>
	/// <param name="searchPropertyInfos">Список, содержащий множества контрактов <see cref="IContract"/> и идентификаторов <see cref="IConceptPropertySource"/> для поиска свойств владельцев.</param>
	/// <returns>Список свойств владельцев, для которых значения концептологических свойств не определены.</returns>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptualPropertiesNullValue<T>(IList<SearchPropertyInfo> searchPropertyInfos, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		// Only contractual sources without default-if-empty are searched here. Sources with
		// default-if-empty are handled by the default value search, and non-contractual infos fail
		// the pattern and are skipped.
		foreach (var searchPropertyInfo in searchPropertyInfos)
		{
			var contractPropertySource = searchPropertyInfo.ContractPropertySource;
			if (contractPropertySource is { IsDefaultIfEmpty: false })
			{
				foreach (var item in SearchConceptualPropertiesNullValue<T>(searchPropertyInfo, scopeTemporaryCacheInformation))
				{
					yield return item;
				}
			}
		}
	}

	/// <summary>
	/// Поиск концептологических свойств владельцев, для которых значения концептологических свойств определены.
	/// </summary>
	/// <param name="workConditions">Условия, определяющие проверяемое значение.</param>
	/// <param name="searchPropertyInfos">Список, содержащий множества контрактов <see cref="IContract"/> и идентификаторов <see cref="IConceptPropertySource"/> для поиска свойств владельцев.</param>
	/// <returns>Список свойств владельцев, для которых значения концептологических свойств определены.</returns>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptualPropertiesWithDefaultValue<T>(WorkCondition[] workConditions, IList<SearchPropertyInfo> searchPropertyInfos, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation
	)
		where T : class, IPropertyOwner
	{
		// For a contractual source with default-if-empty, an owner without a value counts as
		// holding the default. When that default suits any condition, every such owner is returned
		// through the null-value search. For example, a default of 0 with a condition equal to 0
		// returns all realizers that lack a value.
		foreach (var searchPropertyInfo in searchPropertyInfos.Where(t => t.IsContractual))
		{
			var contractPropertySource = searchPropertyInfo.ContractPropertySource;
			var defaultPropValue = contractPropertySource?.DefaultPropertyValue;
			if (contractPropertySource is { IsDefaultIfEmpty: true } && workConditions.Any(workCondition => Suited(workCondition, defaultPropValue)))
			{
				foreach (var item in SearchConceptualPropertiesNullValue<T>(searchPropertyInfo, scopeTemporaryCacheInformation))
				{
					yield return item;
				}
			}
		}
	}

	/// <summary>
	/// Null means no identifier restriction; otherwise a fresh set of owner identifiers from
	/// IntersectScope, built with the shared cache.
	/// </summary>
	private ISet<CoreObjectIdentifier> GetValidOwnerIdentifiers<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		return IntersectScope == null
				   ? null
				   : new HashSet<CoreObjectIdentifier>(IntersectScope.GetOwnerIdentifiers<T>(_cache, scopeTemporaryCacheInformation));
	}

	/// <summary>
	/// Поиск концептологических свойств владельцев, для которых сконфигурированы значения свойств экземпляров,
	/// удовлетворяющих проверяемому условию.
	/// </summary>
	/// <param name="workCondition">Условия, определяющие проверяемое значение.</param>
	/// <param name="searchPropertyInfo">Множества контрактов и идентификаторов концептуальных источников свойств для поиска свойств владельцев для провекриаемого свойства.</param>
	/// <returns>Список концептологических свойств владельцев, для которых сконфигурированы значения свойств экземпляров, удовлетворяющих проверяемому условию.</returns>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptPropertiesWithValue<T>(WorkCondition workCondition, SearchPropertyInfo searchPropertyInfo, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		// One qualifier set shared by every item this call yields.
		var propertyQualifiers = new PropertyQualifiers(GetPropertyQualifiers(searchPropertyInfo));

		/* По значению свойства концепта находим все значения, которым оно назначено. */
		var conceptualOwnerValues = _registry.FindConceptPropValues(
			PropertyDefinition,
			CoreObjectStorageType.Persistent,
			workCondition.ComparisonOperation,
			workCondition.Options,
			workCondition.Proxy,
			searchPropertyInfo.ValidContractPropertySourceIds);
		var validOwnerIdentifiers = GetValidOwnerIdentifiers<T>(scopeTemporaryCacheInformation);
		// Type id of link instances; owners with this type bypass the identifier filter below and
		// are later checked individually against IntersectScope.
		var typeId = LinkInstanceData.RunTimeClass().ShortClassId;
		foreach (var values in conceptualOwnerValues)
		{
			// Pairs of source identifier and owner identifier collected per batch of found values,
			// then resolved in bulk.
			var contractPropertyOwnerPairs = new List<Tuple<CoreObjectIdentifier, CoreObjectIdentifier>>(_registry.SearchSplitSize);
			foreach (var contractPropValue in values)
			{
				if (!contractPropValue.IsAlive)
				{
					continue;
				}

				var propertySourceIdentifier = _registry
					.OwnershipPackageRegistry
					.RequestConceptPropValueConceptPropertySourceIdentifier(contractPropValue);
				// Values from sources outside this info's valid sources are ignored.
				if (!searchPropertyInfo.ValidContractPropertySourceIds.Contains(propertySourceIdentifier))
				{
					continue;
				}

				var ownerIdentifier = _registry.OwnershipPackageRegistry.RequestConceptPropValuePropValueOwnerIdentifier(contractPropValue);
				// Empty owner identifiers and owners of a type other than the searched one are
				// skipped.
				if (!ownerIdentifier.IsEmpty && _ownerType.SuitedType(ownerIdentifier))
				{
					var pair = new Tuple<CoreObjectIdentifier, CoreObjectIdentifier>(propertySourceIdentifier, ownerIdentifier);
					// A pair is kept when there is no restriction or the value is newly added,
					// when the owner is a link instance, or when the owner is in the valid
					// identifier set, tested in that order.
					if (validOwnerIdentifiers == null || contractPropValue.ObjectState == ObjectState.Added)
					{
						contractPropertyOwnerPairs.Add(pair);
						continue;
					}

					if (ownerIdentifier.TypeId == typeId)
					{
						contractPropertyOwnerPairs.Add(pair);
						continue;
					}

					if (validOwnerIdentifiers.Contains(ownerIdentifier))
					{
						contractPropertyOwnerPairs.Add(pair);
					}
				}
			}

			// Owners and sources are fetched once per batch with distinct identifiers, and dead
			// objects are left out of the maps, so their pairs are skipped by the TryGetValue
			// checks.
			var owners = _registry
				.OwnershipPackageRegistry
				.GetPropValueOwnersByIdentifiers(contractPropertyOwnerPairs.Select(t => t.Item2).Distinct().ToList())
				.Where(t => t.IsAlive)
				.ToDictionary(t => t.Identifier, t => t);
			var propertySources = _registry.ConceptsPackageRegistry
				.GetContractPropertySourcesByIdentifiers(contractPropertyOwnerPairs.Select(t => t.Item1).Distinct().ToList())
				.Where(t => t.IsAlive)
				.ToDictionary(t => t.Identifier, t => t);
			foreach (var tuple in contractPropertyOwnerPairs)
			{
				var (propertySourceIdentifier, identifier) = tuple;
				if (!owners.TryGetValue(identifier, out var owner))
				{
					continue;
				}

				// A pair is dropped when the value comes from an inherited concept while the
				// owner's realization of the searched contract holds its own values.
				if (propertySources.TryGetValue(propertySourceIdentifier, out var contractPropertySource)
					&& IsInheritedPropertyWithOwnPropertyValue(searchPropertyInfo, contractPropertySource, owner))
				{
					continue;
				}

				// With a nested target qualifier, a table row owner counts only when its owning
				// value's qualifier is that qualifier's containing item.
				if (SearchConditionTargetQualifier is INestedContractPropertySourceWrapper nestedContractPropertySourceWrapper &&
					owner is ITablePropertyRow tablePropertyRow &&
					!Equals(tablePropertyRow.OwningValue.Qualifier, nestedContractPropertySourceWrapper.ContainingItem))
				{
					continue;
				}

				// One item per pair; the same owner can appear several times here and is
				// deduplicated by SearchConceptualProperties.
				var result = new PropertyOwnerScopeItem(owner, ObjectIdGenerator) { PropertyQualifiers = propertyQualifiers };
				if (IntersectScope != null)
				{
					if (owner.ObjectState == ObjectState.Added || owner is ILinkInstance)
					{
						var yieldReturn = IntersectScope.Contains(new List<IPropertyOwnerScopeItem> { result }, scopeTemporaryCacheInformation);
						foreach (var scopeItem in yieldReturn)
						{
							yield return scopeItem;
						}
						continue;
					}
				}

				yield return result;
			}
		}
	}

	/// <summary>
	/// Used for every new PropertyOwnerScopeItem this class creates.
	/// </summary>
	private IObjectIdGenerator ObjectIdGenerator => _registry.CommonModelRegistry.ObjectIdGenerator;

	/// <summary>
	/// Check if the property is inherited, which means that the own owner value will not be invalidated by suited source value.
	/// </summary>
	/// <param name="searchPropertyInfo">Property info.</param>
	/// <param name="contractPropertySource">Property source.</param>
	/// <param name="propertyOwner">Property owner.</param>
	/// <returns>True if the property is inherited.</returns>
	private bool IsInheritedPropertyWithOwnPropertyValue(
		SearchPropertyInfo searchPropertyInfo,
		IContractPropertySource contractPropertySource,
		IPropertyOwner propertyOwner)
	{
		// True only when the source differs from the info's own source and is not null, its
		// contract is among the owner's inherited concepts, and the owner's realization of the
		// info's contract has OwnPropertyValues set. A missing realization gives false.
		if (searchPropertyInfo.ContractPropertySource == contractPropertySource ||
			contractPropertySource == null)
		{
			return false;
		}

		if (!propertyOwner.InheritedConcepts.Contains(contractPropertySource.Contract))
		{
			return false;
		}

		var contractRealization = propertyOwner.GetRoleRealizedContract(searchPropertyInfo.Contract);
		return contractRealization is { OwnPropertyValues: true };
	}

	/// <summary>
	/// Direct value search for the OwnConcept info. It keeps the definition's values that suit the
	/// condition, then yields their direct owners that are alive, of the searched type and allowed
	/// by IntersectScope.
	/// </summary>
	private IEnumerable<IPropertyOwnerScopeItem> SearchOwnPropertiesWithValue<T>(WorkCondition workCondition, SearchPropertyInfo searchPropertyInfo, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		var propValues = PropertyDefinition
			.PropValues
			.Where(t => Suited(workCondition, t));
		var validOwnerIdentifiers = GetValidOwnerIdentifiers<T>(scopeTemporaryCacheInformation);
		foreach (var propValue in propValues)
		{
			foreach (var directPropValue in propValue.DirectPropValues)
			{
				if (directPropValue.DirectOwner is not IPropertyOwner owner || !owner.IsAlive)
				{
					continue;
				}

				if (!_ownerType.SuitedType(owner))
				{
					continue;
				}

				// Same restriction rule as the concept search: newly added direct values bypass
				// the identifier set.
				if (validOwnerIdentifiers != null && directPropValue.ObjectState != ObjectState.Added && !validOwnerIdentifiers.Contains(owner.Identifier))
				{
					continue;
				}

				var result = new PropertyOwnerScopeItem(owner, ObjectIdGenerator) { PropertyQualifiers = new PropertyQualifiers(GetPropertyQualifiers(searchPropertyInfo)) };
				if (IntersectScope != null)
				{
					if (owner.ObjectState == ObjectState.Added || owner is ILinkInstance)
					{
						var yieldReturn = IntersectScope.Contains(new List<IPropertyOwnerScopeItem> { result }, scopeTemporaryCacheInformation);
						foreach (var scopeItem in yieldReturn)
						{
							yield return scopeItem;
						}
						continue;
					}
				}

				yield return result;
			}
		}
	}

	/// <summary>
	/// Поиск концептологических свойств в соответствии с конфигурацией свойства и предназначении данного свойства.
	/// </summary>
	/// <param name="workConditions">Условия, определяющие значение.</param>
	/// <param name="searchPropertyInfos">Список, содержащий множества контрактов <see cref="IContract"/> и идентификаторов <see cref="IConceptPropertySource"/> для поиска свойств владельцев.</param>
	/// <returns>Список свойств владельцев, удовлетворяющих условиям.</returns>
	private IEnumerable<IPropertyOwnerScopeItem> SearchConceptualPropertiesWithValue<T>(WorkCondition[] workConditions, IList<SearchPropertyInfo> searchPropertyInfos, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		// An empty condition array returns nothing, so the default value search below is skipped
		// too.
		if (workConditions.Length == 0)
		{
			yield break;
		}

		foreach (var searchPropertyInfo in searchPropertyInfos)
		{
			foreach (var workCondition in workConditions)
			{
				// The OwnConcept info reads values set on owners directly; every other info looks
				// up concept property values.
				var propertyOwnerScopeItems = searchPropertyInfo.Contract == _registry.ConceptsPackageRegistry.OwnConcept
												  ? SearchOwnPropertiesWithValue<T>(workCondition, searchPropertyInfo, scopeTemporaryCacheInformation)
												  : SearchConceptPropertiesWithValue<T>(workCondition, searchPropertyInfo, scopeTemporaryCacheInformation);
				foreach (var propertyOwnerScopeItem in propertyOwnerScopeItems)
				{
					yield return propertyOwnerScopeItem;
				}
			}
		}

		// Owners matched through a default value are yielded after all explicit matches.
		var searchPropertiesWithDefaultValue = SearchConceptualPropertiesWithDefaultValue<T>(workConditions, searchPropertyInfos, scopeTemporaryCacheInformation);
		foreach (var item in searchPropertiesWithDefaultValue)
		{
			yield return item;
		}
	}

	/// <summary>
	/// A non-contractual info reports just the definition. Otherwise each valid source identifier
	/// is resolved in the contracts registry, and Cast throws InvalidCastException for an object
	/// that is not a property qualifier.
	/// </summary>
	private IList<IPropertyQualifier> GetPropertyQualifiers(SearchPropertyInfo searchPropertyInfo)
	{
		if (!searchPropertyInfo.IsContractual)
		{
			return
			[
				PropertyDefinition
			];
		}

		return searchPropertyInfo
			.ValidContractPropertySourceIds
			.Select(identifier => _registry.ContractsPackageRegistry.GetObject(identifier))
			.Cast<IPropertyQualifier>()
			.ToList();
	}

	/// <summary>
	/// Yields exactly the given condition, giving Search and Contains a one-element array of
	/// conditions.
	/// </summary>
	private IEnumerable<WorkCondition> GetPossibleWorkConditions(WorkCondition workCondition)
	{
		yield return workCondition;
	}

	private IEnumerable<IPropertyOwnerScopeItem> SearchPlainProperties<T>(WorkCondition workCondition, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		var possibleWorkConditions = GetPossibleWorkConditions(workCondition).ToArray();
		foreach (var scopeItem in SearchConceptualProperties<T>(possibleWorkConditions, scopeTemporaryCacheInformation))
		{
			yield return scopeItem;
		}
	}

	/// <summary>
	/// Lazy iterator. Validation and the Operation check run only when enumeration starts, and
	/// Operation 0 yields nothing.
	/// </summary>
	public IEnumerable<IPropertyOwnerScopeItem> Search<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where T : class, IPropertyOwner
	{
		ValidatePropertyCondition();

		if (Operation == 0)
		{
			yield break;
		}

		// Must be set before the helpers enumerate, because their owner type filters read it.
		_ownerType = new PropertyOwnerType(typeof(T));
		var meta = PropertyDefinition.Meta;
		var workCondition = new WorkCondition(Operation, Options, AssignedPropertyValue, meta);
		if (workCondition.IsAggregateOperation)
		{
			// Aggregate operations need every match before any can be returned, so the search is
			// materialized first.
			var searchedProperties = SearchPlainProperties<T>(workCondition, scopeTemporaryCacheInformation).ToList();
			// The aggregate is taken over every property of every matched item, and items with any
			// property equal to the result are kept. For example, if the result is 7, all items
			// holding 7 are returned, ties included.
			var valueOfAggregation = meta.GetAggregateOperationResult(
				Operation,
				searchedProperties
					.SelectMany(item => item.Properties)
					.Select(property => property.Value as IPropertyValueCommon));
			var result = searchedProperties.Where(item => item.Properties.Any(property => Equals(property.Value, valueOfAggregation)));
			foreach (var propertyOwnerScopeItem in result)
			{
				yield return propertyOwnerScopeItem;
			}
		}
		else
		{
			// Read once, so the filter state is fixed for this enumeration.
			var shouldShowObject = _registry.MainObjectsFilter.IsThereAnyEnabledFilters;
			foreach (var item in SearchPlainProperties<T>(workCondition, scopeTemporaryCacheInformation))
			{
				// Results go through MainObjectsFilter only when applicability is on and some
				// filter is enabled.
				if (!_useApplicability || !shouldShowObject)
				{
					yield return item;
				}
				else if (_registry.MainObjectsFilter.ShouldBeShown(item.PropertyOwner))
				{
					yield return item;
				}
			}
		}
	}

	/// <summary>
	/// Throws SearchException when there is no property definition to test.
	/// </summary>
	private void ValidatePropertyCondition()
	{
		if (PropertyDefinition == null)
		{
			throw new SearchException(StringResources.PropertyConditionScopePropertyDefinitionEmpty);
		}
	}

	/// <summary>
	/// Keeps the given scope items whose owners hold a matching property value. Each search info is
	/// tried in turn, and an item matched by one info is excluded from later ones. Non-aggregate
	/// matches are yielded as found, and aggregate matches are held until all infos are done.
	/// </summary>
	public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
	{
		// Holds each matched item with the property that matched, used only for aggregate
		// operations.
		var result = new Dictionary<IPropertyOwnerScopeItem, IProperty>();
		ValidatePropertyCondition();

		if (Operation == 0)
		{
			yield break;
		}

		var workCondition = new WorkCondition(Operation, Options, AssignedPropertyValue, PropertyDefinition.Meta);
		// Setup is built once per condition and session cache and then reused on later calls.
		if (!scopeTemporaryCacheInformation.TryGetPropertyConditionScopeContainsCacheInformation(this, out var propertyConditionScopeContainsCacheInformation))
		{
			propertyConditionScopeContainsCacheInformation = new ScopeTemporaryCacheInformation.PropertyConditionScopeContainsCacheInformation();
			var searchPropertyInfos = GetSearchPropertyInfos();
			propertyConditionScopeContainsCacheInformation.PossibleWorkConditions = GetPossibleWorkConditions(workCondition).ToArray();
			// Only the first item is examined: infos whose contract that owner realizes are moved
			// to the front, since descending order on a boolean puts true first, and the stable
			// sort keeps the rest in order.
			var scopeItemWithOwner = scopeItems.FirstOrDefault();
			if (scopeItemWithOwner != null)
			{
				var assignedConcepts = scopeItemWithOwner.PropertyOwner.RealizedContract;
				searchPropertyInfos = searchPropertyInfos
									  .OrderByDescending(info => assignedConcepts.Contains(info.Contract))
									  .ToList();
			}
			propertyConditionScopeContainsCacheInformation.SearchPropertyInfos = searchPropertyInfos;
			foreach (var searchPropertyInfo in searchPropertyInfos)
			{
				var propertyQualifiers = GetPropertyQualifiers(searchPropertyInfo);
				propertyConditionScopeContainsCacheInformation.AddSearchPropertyInfoPropertyQualifiers(searchPropertyInfo, propertyQualifiers);
				// Fast filtering needs a contract other than OwnConcept, a concrete comparison
				// rather than a null or any-value test, and qualifiers that are all concept
				// property sources without default-if-empty.
				var isFastConceptPropertySourceFilteringAvailable = searchPropertyInfo.Contract != _registry.ConceptsPackageRegistry.OwnConcept
																	&& !workCondition.IsNullValue
																	&& !workCondition.IsAnyValue
																	&& propertyQualifiers.All(
																		qualifier => qualifier is IConceptPropertySource { IsDefaultIfEmpty: false });
				propertyConditionScopeContainsCacheInformation.SetIsFastConceptPropertySourceFilteringAvailable(searchPropertyInfo, isFastConceptPropertySourceFilteringAvailable);
			}

			scopeTemporaryCacheInformation.SetPropertyConditionScopeContainsChacheInformation(this, propertyConditionScopeContainsCacheInformation);
		}

		var searchPropertiesInfos = propertyConditionScopeContainsCacheInformation.SearchPropertyInfos;
		var possibleWorkConditions = propertyConditionScopeContainsCacheInformation.PossibleWorkConditions;
		var alreadyReturnedScopeItems = propertyConditionScopeContainsCacheInformation.AlreadyReturnedScopeItems;
		alreadyReturnedScopeItems.Clear();
		foreach (var searchPropertyInfo in searchPropertiesInfos)
		{
			var propertyQualifiers = propertyConditionScopeContainsCacheInformation.GetPropertyQualifiers(searchPropertyInfo);
			var contract = searchPropertyInfo.Contract;
			var isFastConceptPropertySourceFilteringAvailable = propertyConditionScopeContainsCacheInformation.GetIsFastConceptPropertySourceFilteringAvailable(searchPropertyInfo);
			// Maps each owner to the first remaining scope item for it, skipping items already
			// matched by an earlier info.
			var scopeItemsForContractContainsFiltering = new Dictionary<IPropertyOwner, IPropertyOwnerScopeItem>();
			foreach (var scopeItem in scopeItems.Except(alreadyReturnedScopeItems))
			{
				if (!scopeItemsForContractContainsFiltering.TryGetValue(scopeItem.PropertyOwner, out _))
				{
					scopeItemsForContractContainsFiltering.Add(scopeItem.PropertyOwner, scopeItem);
				}
			}

			// Fresh scope items are passed to the contract check, and the results are mapped back
			// to the caller's items through the owner.
			var owners = scopeItemsForContractContainsFiltering
						 .Keys
						 .Select(
							 owner => new PropertyOwnerScopeItem(owner, ObjectIdGenerator))
						 .ToList<IPropertyOwnerScopeItem>();
			IEnumerable<IPropertyOwnerScopeItem> scopeItemsForContractContainsFilteringResult;
			if (isFastConceptPropertySourceFilteringAvailable && contract is IConcept concept)
			{
				scopeItemsForContractContainsFilteringResult = concept.ContainsByRealized(owners, scopeTemporaryCacheInformation);
			}
			else
			{
				scopeItemsForContractContainsFilteringResult = contract.Contains(owners, scopeTemporaryCacheInformation);
			}
			foreach (var scopeItem in scopeItemsForContractContainsFilteringResult)
			{
				// The indexer throws KeyNotFoundException if the contract check returns an owner
				// that was not passed in.
				var currentScopeItem = scopeItemsForContractContainsFiltering[scopeItem.PropertyOwner];
				var owner = currentScopeItem.PropertyOwner;
				var evaluated = false;
				IProperty ownerProperty = null;
				var ownerProperties = currentScopeItem.PropertyOwner.GetOwnerProperties(ignoreEvents: false);
				foreach (var propertyQualifier in propertyQualifiers)
				{
					// The first qualifier whose property value suits a condition decides. A
					// missing property that suits a null-value condition matches at once, and a
					// match through an inherited source with own values is ignored so the next
					// qualifier is tried.
					ownerProperty = ownerProperties.GetProperty(propertyQualifier, true, true);
					var propValue = ownerProperty?.Value;
					if (possibleWorkConditions.Any(processingWorkCondition => Suited(processingWorkCondition, propValue)))
					{
						if (ownerProperty == null)
						{
							evaluated = true;
							break;
						}

						if (!IsInheritedPropertyWithOwnPropertyValue(searchPropertyInfo, ownerProperty.ContractPropertySource, ownerProperty.Owner))
						{
							evaluated = true;
							break;
						}
					}
				}

				// Matched items are recorded so later infos skip them, and the matched qualifiers
				// are merged into the caller's item.
				if (evaluated)
				{
					alreadyReturnedScopeItems.Add(currentScopeItem);
					var scopeItemWithQualifiers = new PropertyOwnerScopeItem(owner, ObjectIdGenerator) { PropertyQualifiers = new PropertyQualifiers(propertyQualifiers) };
					currentScopeItem.MergePropertyQualifiers(scopeItemWithQualifiers);
					if (workCondition.IsAggregateOperation)
					{
						result.Add(currentScopeItem, ownerProperty);
					}
					else
					{
						yield return currentScopeItem;
					}
				}
			}
		}

		// The returned set is shared through the session cache. It is cleared at the start of each
		// call and again once the enumeration reaches this point.
		alreadyReturnedScopeItems.Clear();

		// The aggregate includes null values of properties that were missing, and items are kept
		// when any property equals the result.
		if (workCondition.IsAggregateOperation)
		{
			var valueOfAggregation = PropertyDefinition.Meta.GetAggregateOperationResult(
				Operation,
				result.Select(item => item.Value).Select(property => property?.Value));
			foreach (var item in result.Where(item => item.Key.Properties.Any(property => Equals(property.Value, valueOfAggregation))))
			{
				yield return item.Key;
			}
		}
	}

	/// <summary>
	/// Repeated calls do nothing after the first.
	/// </summary>
	public void Dispose()
	{
		if (_disposed)
		{
			return;
		}

		_disposed = true;
		_cache.Dispose();
	}

	/// <summary>
	/// Estimates result size. The definition's quick query count is used, or the default query
	/// count divided by 10 when there is no quick query. With an intersect scope both counts are
	/// combined. For example, a default count of 500 becomes 50, and with an intersect count of 20
	/// the estimate is GetExpectedScopesIntersectionCount(20, 50, 2).
	/// </summary>
	public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		where TPropertyOwner : IPropertyOwner
	{
		var count = IntersectScope?.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);
		var workCondition = new WorkCondition(Operation, Options, AssignedPropertyValue, PropertyDefinition.Meta);
		var quickSearchQuery = PropertyDefinition.GetQuickSearchQuery(workCondition.Proxy, workCondition.Operation, workCondition.Options);
		var quickSearchQueryFound = quickSearchQuery != null;
		var thisCount = (quickSearchQuery ?? PropertyDefinition.GetDefaultSearchQuery()).Count();
		if (!quickSearchQueryFound)
		{
			thisCount /= 10;
		}

		if (count == null)
		{
			return thisCount;
		}

		var minCount = Math.Min(count.Value, thisCount);
		var maxCount = Math.Max(count.Value, thisCount);
		return IntersectPropertyOwnerScope.GetExpectedScopesIntersectionCount(minCount, maxCount, 2);
	}

	/// <summary>
	/// Условие для поиска, заданное в виде сравнения компонента, равного определённому значению.
	/// </summary>
	internal readonly struct WorkCondition
	{
		/// <summary>
		/// Both operation properties hold the constructor's operation value.
		/// </summary>
		public int ComparisonOperation { get; }
		public int Operation { get; }
		public int Options { get; }
		public IPropertyValueProxy Proxy { get; }
		public bool IsNullValue { get; }
		public bool IsAnyValue { get; }
		public bool IsAggregateOperation { get; }

		public WorkCondition(int operation, int options, IPropertyValueProxy proxy, IPropertyDefinitionMetadata meta)
		{
			// The aggregate flag comes from the options, not from the operation.
			IsAggregateOperation = meta.IsAggregateOperation(options);
			Operation = operation;
			ComparisonOperation = operation;
			Options = options;
			// A null proxy and a proxy reporting IsNull are treated alike, and both leave Proxy
			// null.
			var isNull = proxy == null || proxy.IsNull;
			Proxy = isNull
						? null
						: proxy;

			// Operation 1025 sets IsAnyValue and excludes IsNullValue; otherwise a null value or
			// operation 1024 sets IsNullValue. For example, 1025 with a null proxy is an any-value
			// test, and 1024 with a proxy holding 5 is a null-value test.
			IsAnyValue = operation == 1025;
			IsNullValue = !IsAnyValue && (isNull || operation == 1024);
		}
	}

	/// <summary>
	/// Описывает информацию о свойстве для поиска: свойство, контракт и множество собственных и наследованных контрактов, на основании которых ведётся поиск
	/// </summary>
	internal readonly struct SearchPropertyInfo
	{
		/// <summary>
		/// Null for the info built from the definition itself, which makes IsContractual false.
		/// </summary>
		public readonly IContractPropertySource ContractPropertySource;
		public ISet<IContract> ValidContracts { get; }
		public ISet<CoreObjectIdentifier> ValidContractPropertySourceIds { get; }
		public IContract Contract { get; }
		public ISearchConditionTargetQualifier SearchConditionTargetQualifier { get; }
		public bool IsContractual => ContractPropertySource != null;

		/// <summary>
		/// Создаёт экземпляр структуры по переданному квалификатору свойства.
		/// </summary>
		/// <param name="propertyQualifier">Квалификатор свойства для поиска.</param>
		public SearchPropertyInfo(IPropertyQualifier propertyQualifier, IPropertiesModelRegistry registry, ISearchConditionTargetQualifier searchConditionTargetQualifier)
		{
			// A concept property source covers the concept and all its sub-concepts, with the
			// inherited source identifier of each. A contract property source covers only its own
			// identifier and leaves ValidContracts empty. A definition maps to OwnConcept with no
			// sources, and any other qualifier throws ArgumentOutOfRangeException.
			ValidContracts = new HashSet<IContract>();
			ValidContractPropertySourceIds = new HashSet<CoreObjectIdentifier>();
			switch (propertyQualifier)
			{
				case IConceptPropertySource concept:
					//  Создание структуры данных с проверяемыми свойствами владельца
					/* Проверяемый контракт и квалификатор свойства в случае, если это контрактное свойство. */
					ContractPropertySource = concept;
					var contract = concept.Concept;
					Contract = contract;
					ValidContracts = new HashSet<IContract>(contract.SelfAndAllSubConcepts.OfType<IContract>());
					foreach (var subContract in ValidContracts.Cast<IConcept>())
					{
						ValidContractPropertySourceIds.Add(subContract.GetInheritedFromConceptPropertySource(concept).Identifier);
					}

					break;
				case IContractPropertySource contractPropertySource:
					ContractPropertySource = contractPropertySource;
					Contract = contractPropertySource.Contract;
					ValidContractPropertySourceIds.Add(contractPropertySource.Identifier);
					break;
				case IPropertyDefinition:
					Contract = registry.ConceptsPackageRegistry.OwnConcept;
					ContractPropertySource = null;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			SearchConditionTargetQualifier = searchConditionTargetQualifier;
		}

		/// <summary>
		/// Создаёт экземпляр структуры по переданному источнику свойства.
		/// </summary>
		/// <param name="propertySource">Источник свойства для поиска.</param>
		public SearchPropertyInfo(IPropertySource propertySource, ISearchConditionTargetQualifier searchConditionTargetQualifier)
		{
			// Contract is the source's owner contract, and ContractPropertySource is the one on
			// that contract; First throws InvalidOperationException when none matches. The valid
			// sets take in every contract property source of the property source.
			ValidContracts = new HashSet<IContract>();
			ValidContractPropertySourceIds = new HashSet<CoreObjectIdentifier>();
			var contractPropertySources = propertySource.ContractPropertySources;
			var contract = propertySource.OwnerContract;
			Contract = contract;
			ContractPropertySource = contractPropertySources.First(source => source.Contract == contract);
			ValidContractPropertySourceIds = contractPropertySources.Select(source => source.Identifier).ToHashSet();
			ValidContracts = contractPropertySources.Select(source => source.Contract).ToHashSet();
			SearchConditionTargetQualifier = searchConditionTargetQualifier;
		}
	}
}
