/*
 * Exposes a list of full-text search hits as a transient property-owner scope. Each hit pairs the
 * identifier of an object loaded as a property value holder (Key) with the identifier of its owner
 * (Value). GetCount, GetScopeItems, GetOwnerIdentifiers and the collection form of Contains work
 * directly on the hit list and on any scopes it was intersected with. Except, Union, LinkedWith,
 * enumeration and single-owner Contains are handed to a behavior object that the registry creates
 * for this instance. Intersect filters nothing when called: it returns a new scope holding the
 * same hits plus the extra scope, and filtering happens only when items or identifiers are
 * requested.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
    public class FullTextSearchScope : IFullTextSearchScope
    {
        /// <summary>
        /// Number of hits loaded from the registry in one batch in GetScopeItems; it is also the
        /// initial capacity of each yielded list.
        /// </summary>
        private const int BufferSize = 50;
        /// <summary>
        /// Hit lists at or below this size are built into items first and then narrowed batch by
        /// batch through each intersect scope's Contains. Larger lists are pre-filtered by owner
        /// identifiers before loading. For example, 100 hits count as small and 101 do not.
        /// </summary>
        private const int SmallScopeSize = 100;
        /// <summary>
        /// Owner identifiers of all hits, held in a set for quick membership tests in Contains;
        /// duplicate owners collapse into one entry.
        /// </summary>
        private readonly HashSet<CoreObjectIdentifier> _identifiers;
        /// <summary>
        /// Scopes that every produced item must also belong to; an empty list means no narrowing.
        /// </summary>
        private readonly List<IPropertyOwnerScope> _intersectScopes = new List<IPropertyOwnerScope>();
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// The order of this list decides the order in which hits are loaded and items are yielded.
        /// </summary>
        private readonly IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> _searchResult;

        public FullTextSearchScope(IPropertiesModelRegistry registry, IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> searchResult)
        {
            _registry = registry;
            // A new identifier is generated for every instance, so each intersected copy gets its
            // own TypeId/ObjectId and therefore its own entries in the count and owner-identifier
            // caches.
            var newObjectId = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(FullTextSearchScope));
            TypeId = newObjectId.TypeId;
            ObjectId = newObjectId.Id;
            _searchResult = searchResult;
            _identifiers = new HashSet<CoreObjectIdentifier>(_searchResult.Select(t => t.Value));
            // The behavior receives this instance, and every member that delegates to it goes
            // through this object.
            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
        }

        public FullTextSearchScope(IPropertiesModelRegistry registry, IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> searchResult,
            IEnumerable<IPropertyOwnerScope> intersectScopes)
            : this(registry, searchResult)
        {
            // The intersect scopes are added after the chained constructor has run; the behavior
            // created there holds this same instance and so the same list.
            _intersectScopes.AddRange(intersectScopes);
        }

        public int ObjectId { get; }

        public short TypeId { get; }

        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        public bool IsOrdered => true;

        public bool HasExtraData => true;
        public bool FastContains => true;

        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            // The cache key is this scope's own identifier, and the cached value is stored
            // separately for each TPropertyOwner.
            var scopeIdentifier = CoreObjectIdentifier.Create(TypeId, ObjectId);
            int count;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(scopeIdentifier, out count))
            {
                return count;
            }
            count = 0;
            // Counts raw hits, not distinct owners, and applies neither intersect scopes nor
            // liveness or visibility checks. Grouping by owner TypeId means the data type is
            // looked up once per type.
            foreach (var valueOwnerIdentifiers in _searchResult.Select(tuple => tuple.Value).GroupBy(objectIdentifier => objectIdentifier.TypeId))
            {
                var valueOwnerType = _registry.GetDataTypeByTypeId(valueOwnerIdentifiers.Key);
                // Each check pairs a stored data type with a model type. IsAssignableFrom lets a
                // broad TPropertyOwner match several groups. For example, with 3 FileData hits and
                // 2 ElementData hits, asking for Documents.File returns 3.
                if (valueOwnerType == typeof(FileData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.File)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(GroupData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(StandardReferences.Group)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(DocumentData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.Document)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(ElementData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(StandardReferences.Element)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(LinkInstanceData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(Links.LinkInstance)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(TablePropertyRowData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(BaseProperties.TableProperties.TablePropertyRow)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
                if (valueOwnerType == typeof(ViewpointData) && typeof(TPropertyOwner).IsAssignableFrom(typeof(Viewpoints.Viewpoint)))
                {
                    count += valueOwnerIdentifiers.Count();
                }
            }
            // Stored so that later calls sharing the same cache information return at once.
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(scopeIdentifier, count);
            return count;
        }

        public bool WriteAccess => true;

        IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope)
        {
            // Intersecting with all standard references leaves the set unchanged, so this instance
            // is returned. Otherwise the input is added to the existing intersect scopes; Union
            // drops it if an equal scope is already present.
            return inputScope is StandardReferences.IAllStandardReferences
                ? (IPropertyOwnerScope)this
                : new FullTextSearchScope(_registry, _searchResult, _intersectScopes.Union(new[] { inputScope }));
        }

        IPropertyOwnerScope IPropertyOwnerScope.Except(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Except(inputScope);
        }

        IPropertyOwnerScope IPropertyOwnerScope.Union(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Union(inputScope);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        {
            return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
        }

        public IList<IContract> GetScopeContracts()
        {
            // No contracts apply; a new empty list is returned on each call.
            return new List<IContract>();
        }

        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            var ownerType = new PropertyOwnerType(typeof(T));
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            // Decides whether intersect filtering happens per batch, after loading (small), or up
            // front by owner identifiers (large).
            var smallScope = _searchResult.Count <= SmallScopeSize;
            // Owners of the hits in each batch are requested in a single call before their
            // property value holders; the objects returned are not used here.
            var validSearchResult = GetValidSearchResult<T>(smallScope, scopeTemporaryCacheInformation);
            foreach (var fragment in validSearchResult.SplitSequence(BufferSize))
            {
                _registry.GetObjects(fragment.Select(t => t.Value), DataObjectLoadType.Normal);
                // Distinct keeps ToDictionary from failing when several hits share one property
                // value holder.
                var propertyValueOwners = _registry.GetObjects(fragment.Select(t => t.Key).Distinct(), DataObjectLoadType.Normal)
                    .Cast<IContractPropValue>()
                    .ToDictionary(t => t.Identifier, t => t);
                var scopeItems = new List<IPropertyOwnerScopeItem>(BufferSize);
                foreach (var tuple in fragment)
                {
                    // Hits whose holder did not come back from the registry are skipped.
                    if (!propertyValueOwners.TryGetValue(tuple.Key, out var propertyValueOwner))
                    {
                        continue;
                    }
                    var propOwner = propertyValueOwner.PropOwner;
                    // An owner is kept only if it suits T, is alive and passes the registry's
                    // main-objects filter.
                    if (ownerType.SuitedType(propOwner) && propOwner.IsAlive && _registry.MainObjectsFilter.ShouldBeShown(propOwner))
                    {
                        var scopeItem = new PropertyOwnerScopeItem(propOwner, _registry.CommonModelRegistry.ObjectIdGenerator)
                        {
                            PropertyQualifiers = new Ownership.OwnerProperties.PropertyQualifiers(propertyValueOwner.ContractPropertySource)
                        };
                        // outScopeItems spans all batches, so an owner reached through several
                        // hits is yielded once, to the extent that PropertyOwnerScopeItem equality
                        // treats the items as the same.
                        if (outScopeItems.Add(scopeItem))
                        {
                            scopeItems.Add(scopeItem);
                        }
                    }
                }
                if (smallScope && scopeItems.Count > 0 && _intersectScopes.Count > 0)
                {
                    // The first intersect scope filters the batch and each later one filters the
                    // result of the one before; the loop stops as soon as nothing is left.
                    var intersectScopeItems = new List<IPropertyOwnerScopeItem>(_intersectScopes.First().Contains(scopeItems, scopeTemporaryCacheInformation));
                    if (intersectScopeItems.Count > 0)
                    {
                        foreach (var scope in _intersectScopes.Skip(1))
                        {
                            intersectScopeItems = new List<IPropertyOwnerScopeItem>(scope.Contains(intersectScopeItems, scopeTemporaryCacheInformation));
                            if (intersectScopeItems.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                    scopeItems = intersectScopeItems;
                }
                // Batches left empty by the filters are not yielded, so callers never receive an
                // empty list.
                if (scopeItems.Count > 0)
                {
                    yield return scopeItems;
                }
            }
        }

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
        }

        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            // Cached under this scope's identifier only, not per T. Passing false always forces
            // the owner-identifier pre-filter when intersect scopes exist.
            return cache.GetOrCreate(CoreObjectIdentifier.Create(TypeId, ObjectId), () =>
            {
                var validSearchResult = GetValidSearchResult<T>(false, scopeTemporaryCacheInformation);
                var result = new List<CoreObjectIdentifier>(validSearchResult.Count);
                result.AddRange(validSearchResult.Select(t => t.Value));
                return result;
            });
        }

        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Checks only whether each item's identifier is among the hit owners; intersect scopes
            // are not consulted.
            return scopeItems.Where(scopeItem => _identifiers.Contains(scopeItem.Identifier));
        }

        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }

        public void Traverse(int level)
        {
            _propertyValueOwnersScopeBehavior.Traverse(level);
            if (_intersectScopes.Count == 0)
            {
                return;
            }
            foreach (var intersectScope in _intersectScopes)
            {
                // Nested scopes are traversed two levels deeper than this one.
                intersectScope.Traverse(level + 2);
            }
        }

        private IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> GetValidSearchResult<T>(bool smallScope, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // The non-short-circuit | evaluates both operands; the full list is returned when
            // there is nothing to intersect or when the small-scope path will filter per batch.
            if (_intersectScopes.Count == 0 | smallScope)
            {
                return _searchResult;
            }
            // Special case: a single named scope that wraps a union equal to the whole
            // standard-references collection.
            if (_intersectScopes.Count == 1
                && _intersectScopes.First() is INamedPropertyOwnerScope scope
                && scope.Scope is IUnionPropertyOwnerScope unionPropertyOwnerScope
                && unionPropertyOwnerScope.Scopes.ToHashSet().SetEquals(_registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection))
            {
                // In that case only hits whose owner TypeId equals this constant are dropped, and
                // no owner identifiers are loaded.
                return _searchResult.Where(t => t.Value.TypeId != -13839).ToList();
            }
            // Owner identifiers of the intersect scopes are intersected into one set. A hit is kept
            // if its owner appears in every one of those scopes.
            var cpsIds = new HashSet<CoreObjectIdentifier>();
            {
                var scopeCache = _registry.ScopeCache;
                var first = true;
                foreach (var cps in _intersectScopes)
                {
                    // The first scope seeds the set and each later one narrows it. For example,
                    // {A,B,C} followed by {B,C,D} leaves {B,C}.
                    var ownerIds = cps.GetOwnerIdentifiers<T>(scopeCache, scopeTemporaryCacheInformation);
                    if (first)
                    {
                        cpsIds.UnionWith(ownerIds);
                        first = false;
                    }
                    else
                    {
                        cpsIds.IntersectWith(ownerIds);
                    }
                }
            }
            // Hit order is kept, and every hit whose owner survived is returned, including
            // duplicates.
            return _searchResult.Where(t => cpsIds.Contains(t.Value)).ToList();
        }
    }
}
