/*
 * Provides the shared base for scopes computed from two other scopes, a base scope and an input
 * scope, instead of holding their own items. The constructor stores both operands and takes a type
 * and object identifier for the concrete class name from the registry's ObjectIdGenerator. It then
 * asks the registry's factory for a behavior object bound to this instance. Set operations,
 * enumeration and listing of owner items are forwarded to that behavior. Counting, batching,
 * identifier lists, bulk membership and traversal are left to subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
  /// <summary>
  /// Область значений объектов, владеющих свойствами c динамическим составом области.
  /// </summary>
  public abstract class DynamicPropertyOwnerScope : IDynamicPropertyOwnerScope
  {
    #region Поля, свойства

    /// <summary>
    /// Область значений владельцев свойств гибкой области объектов по умолчанию.
    /// </summary>
    public abstract int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where TPropertyOwner : IPropertyOwner;

    /// <summary>
    /// Область значений владельцев свойств гибкой области объектов по умолчанию.
    /// </summary>
    public abstract IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner;

    /// <summary>
    /// Bound to this instance in the constructor; every set operation and enumeration method below
    /// forwards to it.
    /// </summary>
    protected readonly IPropertyValueOwnersScopeBehavior
      _propertyValueOwnersScopeBehavior;

    protected readonly IPropertiesModelRegistry _registry;

    public IPropertyOwnerScope BaseScope { get; }

    public IPropertyOwnerScope InputScope { get; }

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

    /// <summary>
    /// Ordered if either operand is ordered; HasExtraData combines the operands the same way, while
    /// FastContains requires both operands to report it.
    /// </summary>
    public bool IsOrdered
    {
      get { return BaseScope.IsOrdered || InputScope.IsOrdered; }
    }

    public bool HasExtraData
    {
      get { return BaseScope.HasExtraData || InputScope.HasExtraData; }
    }

    public bool FastContains
    {
      get { return BaseScope.FastContains && InputScope.FastContains; }
    }

    public bool WriteAccess => true;

    #endregion

    #region Конструкторы

    protected DynamicPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope,
      IPropertyOwnerScope inputScope, string className)
    {
      _registry = registry;
      BaseScope = baseScope;
      InputScope = inputScope;

      SimpleIdentifier simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(className);
      TypeId = simpleIdentifier.TypeId;
      ObjectId = simpleIdentifier.Id;

      // Created last, after the identifiers are assigned, so the behavior receives an instance
      // whose TypeId and ObjectId are already set; subclass constructor bodies run only after this
      // returns.
      _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory
        .CreatePropertyValueOwnersScopeBehavior(this);
    }

    #endregion

    #region Методы, открытые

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
      // A new empty list on each call, so callers can modify it without touching the scope.
      return new List<IContract>();
    }

    public IEnumerable<T> GetEnumerable<T>(
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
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
      // Overloads without cache information create a fresh ScopeTemporaryCacheInformation per
      // call, so counts cached during one call are not reused by the next.
      return this.GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // A single owner is tested through the bulk Contains overload that subclasses implement, by
      // way of StaticContains.
      return StaticContains(this, propertyOwner, _registry.CommonModelRegistry.ObjectIdGenerator, scopeTemporaryCacheInformation);
    }

    public bool Contains(IPropertyOwner propertyOwner)
    {
      return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
      return this.GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    /// <summary>
    /// Repeatedly strips wrappers until a pass changes nothing: a named scope becomes the scope it
    /// names, and a union with exactly one member becomes that member. For Named(Union[Named(X)])
    /// the first pass reaches Named(X), the second reaches X, the third changes nothing, so X is
    /// returned.
    /// </summary>
    public static IPropertyOwnerScope GetInnerScope(IPropertyOwnerScope scope)
    {
      bool changed;
      do
      {
        changed = false;
        if (scope is NamedPropertyOwnerScope namedScopNamedpePropertyOwnerScope)
        {
          scope = namedScopNamedpePropertyOwnerScope.Scope;
          changed = true;
        }

        if (scope is UnionPropertyOwnerScope unionPropertyOwnerScope && (unionPropertyOwnerScope.Scopes.Count == 1))
        {
          scope = unionPropertyOwnerScope.Scopes.First();
          changed = true;
        }
      } while (changed);

      return scope;
    }

    public static IList<CoreObjectIdentifier> GetDefaultOwnerIdentifiers<T>(IPropertyOwnerScope scope, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
      where T : class, IPropertyOwner
    {
      // Flattens the batches from GetScopeItems into one identifier list in enumeration order;
      // identifiers repeated across batches stay repeated.
      return scope.GetScopeItems<T>( scopeTemporaryCacheInformation).SelectMany(t => t).Select(t => t.Identifier).ToList();
    }

    public static bool StaticContains(IPropertyOwnerScope scope, IPropertyOwner propertyOwner, IObjectIdGenerator objectIdGenerator, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // Wraps the owner in a one-element collection, asks the scope which of those items it
      // contains, and returns true if any came back.
      return scope.Contains(new List<IPropertyOwnerScopeItem>{new PropertyOwnerScopeItem(propertyOwner, objectIdGenerator)}, scopeTemporaryCacheInformation).Any();
    }

    #endregion

    #region Методы, закрытые

    public abstract IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner;

    public abstract IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

    public abstract void Traverse(int level);

    #endregion
  }
}
