/*
 * Memoizes the results of scope-membership, count and intersection queries for the lifetime of one
 * instance, keyed by identifiers built from TypeId and ObjectId or by the scope objects
 * themselves. Each cached query has a TryGet and Set pair: a caller tries the lookup first and, on
 * a miss, computes the value and stores it with the matching Set. Inner dictionaries are created
 * on the first Set for their outer key. Entries here are only added or overwritten, never removed,
 * and the plain dictionaries are used without any locking.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

public class ScopeTemporaryCacheInformation
{
	/// <summary>
	/// Outer key is the scope identifier, inner key is the owner identifier, and the value records
	/// whether that scope contains that owner.
	/// </summary>
	private readonly Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, bool>> _scopeContainsCache = new();
	/// <summary>
	/// Same shape as the scope cache, but the outer key is a concept identifier and the value
	/// records containment by realization.
	/// </summary>
	private readonly Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, bool>> _conceptContainsByRealizedCache = new();
	/// <summary>
	/// Keyed first by the generic owner type, so one identifier can hold separate counts for
	/// different TPropertyOwner arguments.
	/// </summary>
	private readonly Dictionary<Type, Dictionary<CoreObjectIdentifier, int>> _scopeCountsCache = new();
	/// <summary>
	/// Type, then left scope, then right scope, then the owner identifiers. The scope keys match
	/// through their own Equals and GetHashCode, not through a derived identifier.
	/// </summary>
	private readonly Dictionary<Type, Dictionary<IPropertyOwnerScope, Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>>> _intersectPropertyOwnerScopeGetOwnerIdentifiersCache = new();
	/// <summary>
	/// Holds per-condition working state, created once per PropertyConditionScope.
	/// </summary>
	private readonly Dictionary<PropertyConditionScope, PropertyConditionScopeContainsCacheInformation> _propertyConditionScopeContainsCacheInformations = new();

	/// <summary>
	/// Returns false when either the scope level or the owner level misses. In that case contain is
	/// false but means unknown, not "not contained".
	/// </summary>
	public bool TryGetScopeContains(IPropertyOwnerScope scope, IPropertyOwner propertyOwner, out bool contain)
	{
		// Two distinct scope instances with the same TypeId and ObjectId share one cache entry.
		CoreObjectIdentifier scopeIdentifier = CoreObjectIdentifier.Create(scope.TypeId, scope.ObjectId);
		if (!_scopeContainsCache.TryGetValue(scopeIdentifier, out Dictionary<CoreObjectIdentifier, bool> containResults))
		{
			contain = false;
			return false;
		}

		CoreObjectIdentifier identifier = propertyOwner.Identifier;
		if (!containResults.TryGetValue(identifier, out contain))
		{
			contain = false;
			return false;
		}

		return true;
	}
	/// <summary>
	/// A second call for the same scope and owner overwrites the earlier value.
	/// </summary>
	public void SetScopeContains(IPropertyOwnerScope scope, IPropertyOwner propertyOwner, bool contain)
	{
		CoreObjectIdentifier scopeIdentifier = CoreObjectIdentifier.Create(scope.TypeId, scope.ObjectId);
		if (!_scopeContainsCache.TryGetValue(scopeIdentifier, out Dictionary<CoreObjectIdentifier, bool> containResults))
		{
			containResults = new Dictionary<CoreObjectIdentifier, bool>();
			_scopeContainsCache.Add(scopeIdentifier, containResults);
		}

		CoreObjectIdentifier identifier = propertyOwner.Identifier;
		containResults[identifier] = contain;
	}
	public bool TryGetScopeContainsByRealized(IConcept concept, IPropertyOwner propertyOwner, out bool contain)
	{
		CoreObjectIdentifier conceptIdentifier = CoreObjectIdentifier.Create(concept.TypeId, concept.ObjectId);
		if (!_conceptContainsByRealizedCache.TryGetValue(conceptIdentifier, out Dictionary<CoreObjectIdentifier, bool> containResults))
		{
			contain = false;
			return false;
		}

		CoreObjectIdentifier identifier = propertyOwner.Identifier;
		if (!containResults.TryGetValue(identifier, out contain))
		{
			contain = false;
			return false;
		}

		return true;
	}
	public void SetScopeContainsByRealized(IConcept concept, IPropertyOwner propertyOwner, bool contains)
	{
		CoreObjectIdentifier conceptIdentifier = CoreObjectIdentifier.Create(concept.TypeId, concept.ObjectId);
		if (!_conceptContainsByRealizedCache.TryGetValue(conceptIdentifier, out Dictionary<CoreObjectIdentifier, bool> containResults))
		{
			containResults = new Dictionary<CoreObjectIdentifier, bool>();
			_conceptContainsByRealizedCache.Add(conceptIdentifier, containResults);
		}

		CoreObjectIdentifier identifier = propertyOwner.Identifier;
		containResults[identifier] = contains;
	}
	/// <summary>
	/// The type key is the static type argument, so a count stored under one TPropertyOwner is not
	/// found under a base or derived type.
	/// </summary>
	public bool TryGetScopeCount<TPropertyOwner>(CoreObjectIdentifier identifier, out int count)
		where TPropertyOwner : IPropertyOwner
	{
		if (_scopeCountsCache.TryGetValue(typeof(TPropertyOwner), out Dictionary<CoreObjectIdentifier, int> counts))
			return counts.TryGetValue(identifier, out count);

		count = 0;
		return false;
	}
	public void SetScopeCount<TPropertyOwner>(CoreObjectIdentifier identifier, int count)
		where TPropertyOwner : IPropertyOwner
	{
		if (!_scopeCountsCache.TryGetValue(typeof(TPropertyOwner), out Dictionary<CoreObjectIdentifier, int> counts))
		{
			counts = new Dictionary<CoreObjectIdentifier, int>();
			_scopeCountsCache.Add(typeof(TPropertyOwner), counts);
		}

		counts[identifier] = count;
	}
	/// <summary>
	/// The left-to-right order is tried first, then the swapped order. A result stored for (A, B)
	/// is therefore returned for (B, A), so the cached intersection is treated as symmetric.
	/// </summary>
	public bool TryGetIntersectPropertyOwnerScopeGetOwnerIdentifiersCache<T>(IPropertyOwnerScope leftScope, IPropertyOwnerScope rightScope, out IList<CoreObjectIdentifier>? result)
		where T : class, IPropertyOwner
	{
		result = null;
		Type type = typeof(T);
		if (!_intersectPropertyOwnerScopeGetOwnerIdentifiersCache.TryGetValue(type, out Dictionary<IPropertyOwnerScope, Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>>? cacheByType))
		{
			return false;
		}

		if (TryGetIntersectPropertyOwnerScopeGetOwnerIdentifiersCacheOrderedScopes(leftScope, rightScope, cacheByType, out result))
		{
			return true;
		}

		if (TryGetIntersectPropertyOwnerScopeGetOwnerIdentifiersCacheOrderedScopes(rightScope, leftScope, cacheByType, out result))
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// A miss at either the left-scope level or the right-scope level gives false with a null
	/// result.
	/// </summary>
	private bool TryGetIntersectPropertyOwnerScopeGetOwnerIdentifiersCacheOrderedScopes(IPropertyOwnerScope leftScope, IPropertyOwnerScope rightScope, Dictionary<IPropertyOwnerScope, Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>> cacheByType, out IList<CoreObjectIdentifier>? result)
	{
		result = null;
		if (!cacheByType.TryGetValue(leftScope, out Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>? casheResultByScope))
		{
			return false;
		}

		if (!casheResultByScope.TryGetValue(rightScope, out result))
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// Stores the result only under left then right. The swapped lookup in the getter covers the
	/// reverse order. The list is kept by reference, so a caller that later changes it also changes
	/// the cached result.
	/// </summary>
	public void SetIntersectPropertyOwnerScopeGetOwnerIdentifiersCache<T>(IPropertyOwnerScope leftScope, IPropertyOwnerScope rightScope, IList<CoreObjectIdentifier> resultToCache)
		where T : class, IPropertyOwner
	{
		Type type = typeof(T);
		if (!_intersectPropertyOwnerScopeGetOwnerIdentifiersCache.TryGetValue(type, out Dictionary<IPropertyOwnerScope, Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>>? cacheByType))
		{
			cacheByType = new();
			_intersectPropertyOwnerScopeGetOwnerIdentifiersCache[type] = cacheByType;
		}

		if (!cacheByType.TryGetValue(leftScope, out Dictionary<IPropertyOwnerScope, IList<CoreObjectIdentifier>>? casheResultByScope))
		{
			casheResultByScope = new();
			cacheByType[leftScope] = casheResultByScope;
		}

		casheResultByScope[rightScope] = resultToCache;
	}

	internal bool TryGetPropertyConditionScopeContainsCacheInformation(PropertyConditionScope propertyConditionScope, out PropertyConditionScopeContainsCacheInformation? o)
	{
		return _propertyConditionScopeContainsCacheInformations.TryGetValue(propertyConditionScope, out o);
	}
	/// <summary>
	/// Dictionary.Add throws ArgumentException if this condition scope already has an entry, so
	/// callers must check with the TryGet method first.
	/// </summary>
	internal void SetPropertyConditionScopeContainsChacheInformation(PropertyConditionScope propertyConditionScope, PropertyConditionScopeContainsCacheInformation propertyConditionScopeContainsCacheInformation)
	{
		_propertyConditionScopeContainsCacheInformations.Add(propertyConditionScope, propertyConditionScopeContainsCacheInformation);
	}

	/// <summary>
	/// Mutable state that a single PropertyConditionScope reuses across its containment checks.
	/// </summary>
	internal class PropertyConditionScopeContainsCacheInformation
	{
		private readonly Dictionary<PropertyConditionScope.SearchPropertyInfo, IList<IPropertyQualifier>> _searchPropertyInfoPropertyQualifiers = new();
		private readonly Dictionary<PropertyConditionScope.SearchPropertyInfo, bool> _isFastConceptPropertySourcefilteringAvailable = new();
		public IList<PropertyConditionScope.SearchPropertyInfo>? SearchPropertyInfos { get; set; }
		public PropertyConditionScope.WorkCondition[]? PossibleWorkConditions { get; set; }
		/// <summary>
		/// Records which scope items have already been produced. Adding an item that is already in
		/// the HashSet leaves the set unchanged.
		/// </summary>
		public ISet<IPropertyOwnerScopeItem> AlreadyReturnedScopeItems { get; } = new HashSet<IPropertyOwnerScopeItem>();
		/// <summary>
		/// Add throws if qualifiers were already recorded for this search property info.
		/// </summary>
		public void AddSearchPropertyInfoPropertyQualifiers(PropertyConditionScope.SearchPropertyInfo searchPropertyInfo, IList<IPropertyQualifier> propertyQualifiers)
		{
			_searchPropertyInfoPropertyQualifiers.Add(searchPropertyInfo, propertyQualifiers);
		}
		public IList<IPropertyQualifier> GetPropertyQualifiers(PropertyConditionScope.SearchPropertyInfo searchPropertyInfo)
		{
			// The indexer throws KeyNotFoundException if AddSearchPropertyInfoPropertyQualifiers
			// was not called for this key first.
			return _searchPropertyInfoPropertyQualifiers[searchPropertyInfo];
		}
		public void SetIsFastConceptPropertySourceFilteringAvailable(PropertyConditionScope.SearchPropertyInfo searchPropertyInfo, bool isFastConceptPropertySourceFilteringAvailable)
		{
			// Unlike the qualifier list, this uses the indexer, so setting the flag again
			// overwrites it instead of throwing.
			_isFastConceptPropertySourcefilteringAvailable[searchPropertyInfo] = isFastConceptPropertySourceFilteringAvailable;
		}
		public bool GetIsFastConceptPropertySourceFilteringAvailable(PropertyConditionScope.SearchPropertyInfo searchPropertyInfo)
		{
			// Throws KeyNotFoundException unless the flag was set earlier for this key.
			return _isFastConceptPropertySourcefilteringAvailable[searchPropertyInfo];
		}
	}
}
