/*
 * Holds an explicit, deduplicated list of items whose owners are alive, fixed when the scope is
 * built. The main constructor filters and deduplicates incoming items by identifier and records
 * whether any carries qualifiers. It then creates the behavior object bound to this instance. The
 * other constructors convert owners to items or merge two fixed scopes before delegating to it.
 * Membership tests use the identifier set filled during construction, counting and batching read
 * ScopeItems directly, and set operations go through the behavior.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
  /// <summary>
  /// Область значений объектов, владеющих свойствами, фиксированной длины.
  /// </summary>                                
  public class FixedPropertyOwnerScope : IFixedPropertyOwnerScope
  {
    #region Поля, свойства

    /// <summary>
    /// Подобласти, составляющие область.
    /// </summary>
    public List<IPropertyOwnerScopeItem> ScopeItems { get; } = [];
    
    private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;

    private readonly IPropertiesModelRegistry _registry;

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

    public bool IsOrdered { get; }

    public bool HasExtraData { get; }

    public bool FastContains => true;

    #endregion

    #region Конструкторы

    public FixedPropertyOwnerScope(IPropertiesModelRegistry registry, IEnumerable<IPropertyOwnerScopeItem> scopeItems,
      bool isOrdered)
    {
      _registry = registry;
      var simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(FixedPropertyOwnerScope));
      TypeId = simpleIdentifier.TypeId;
      ObjectId = simpleIdentifier.Id;
      IsOrdered = isOrdered;

      if (scopeItems != null)
      {
        // Keeps only items whose owner implements IAbleToDie and reports IsAlive; any other owner
        // gives null, which is not true, so it is dropped. A null sequence leaves the scope empty.
        foreach (IPropertyOwnerScopeItem scopeItem in scopeItems.Where(t =>
                   (t.PropertyOwner as IAbleToDie)?.IsAlive == true))
        {
          // _uniqueIdentifiers is set by its field initializer before this body runs, although
          // declared further down. The first item with a given identifier wins, and insertion
          // order is kept.
          if (_uniqueIdentifiers.Add(scopeItem.Identifier))
          {
            ScopeItems.Add(scopeItem);
          }
        }
      }


      // Computed once from the filtered items and not recalculated afterwards.
      HasExtraData = ScopeItems.Any(t => t.PropertyQualifiers != null);

      // Created only after ScopeItems and the flags are final.
      _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
    }

    public FixedPropertyOwnerScope(IPropertiesModelRegistry registry, IEnumerable<IPropertyOwner> items,
      bool isOrdered) : this(registry,
      items?.Select(propertyOwner => new PropertyOwnerScopeItem(propertyOwner, registry.CommonModelRegistry.ObjectIdGenerator)),
      isOrdered)
    {
    }

    public FixedPropertyOwnerScope(IPropertiesModelRegistry registry, IFixedPropertyOwnerScope firstScope,
      IFixedPropertyOwnerScope secondScope) : this(registry, firstScope.ScopeItems.Union(secondScope.ScopeItems),
      firstScope.IsOrdered && secondScope.IsOrdered)
    {
    }

    #endregion

    #region Методы, открытые

    public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner
    {
      var coreObjectId = CoreObjectIdentifier.Create(TypeId, ObjectId);
      if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(coreObjectId, out var count))
      {
        return count;
      }
      // Counts items whose owner is a TPropertyOwner and caches the number under this scope's
      // identifier and that type, so a later call sharing the cache information skips the scan.
      count = ScopeItems.Count(item => item.PropertyOwner is TPropertyOwner);
      scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(coreObjectId, count);

      return count;
    }

    public bool WriteAccess => true;

    IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope)
    {
      return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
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
      // A hash set keeps each contract once even when several owners share it; the list follows
      // the set's enumeration order.
      var contracts = new HashSet<IContract>();
      foreach (var scopeItem in ScopeItems)
      {
        foreach (var contract in scopeItem.PropertyOwner.AllContracts)
        {
          contracts.Add(contract);
        }
      }
      return contracts.ToList();
    }

    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      PropertyOwnerType propertyOwnerType = new PropertyOwnerType(typeof(T));

      // Items are filtered by owner type, and each sequence produced by SplitSequence(100) is
      // copied into a new list before being yielded.
      foreach (var list in propertyOwnerType.FilterByType(ScopeItems).SplitSequence(100))
      {
        yield return new List<IPropertyOwnerScopeItem>(list);
      }
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(
      bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
    {
      return this.GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      // Keyed by this scope's identifier; on a miss the list is built by flattening this scope's
      // own GetScopeItems batches through the shared helper.
      return cache.GetOrCreate(CoreObjectIdentifier.Create(this), () => DynamicPropertyOwnerScope.GetDefaultOwnerIdentifiers<T>(this, scopeTemporaryCacheInformation));
    }

    #endregion

    #region Методы, закрытые

    private readonly HashSet<CoreObjectIdentifier> _uniqueIdentifiers = new HashSet<CoreObjectIdentifier>();

    public IEnumerable<IPropertyOwnerScopeItem> Contains(
      ICollection<IPropertyOwnerScopeItem> scopeItems,
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // A hash lookup by identifier against the items kept at construction, matching FastContains
      // being true; the filter runs lazily when enumerated.
      return scopeItems.Where(scopeItem => _uniqueIdentifiers.Contains(scopeItem.Identifier));
    }

    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // A single owner is checked by the behavior object, not by the identifier set.
      return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
    }

    public bool Contains(IPropertyOwner propertyOwner)
    {
      return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
      return this.GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    public void Traverse(int level)
    {
      // Has no operand scopes, so only its own behavior is traversed.
      _propertyValueOwnersScopeBehavior.Traverse(level);
    }

    #endregion
  }
}
