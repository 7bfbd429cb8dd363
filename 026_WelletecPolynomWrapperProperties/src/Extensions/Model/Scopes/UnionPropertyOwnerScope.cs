/*
 * Combines several property-owner scopes into one union scope. Each constructor unwraps dynamic
 * wrappers, flattens nested unions into their members and merges fixed scopes into one, so the
 * member set stays one level deep. Set operations, owner enumeration and single-owner Contains are
 * handed to a behavior object built by the scopes factory around this instance. Count, contract,
 * identifier, batch-Contains and scope-item queries iterate the members directly. Counts are
 * memoized in the caller's ScopeTemporaryCacheInformation under this scope's identifier.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Common.Cache;
using DataId = System.Int32;
using MetaClassDataId = System.Int16;
using PropertyOwnerId = Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

public class UnionPropertyOwnerScope : IUnionPropertyOwnerScope
{
    /// <summary>
    /// Chunk size passed to SplitSequence when GetScopeItems regroups the merged, de-duplicated
    /// item stream into lists.
    /// </summary>
    private const int BufferSize = 10;

    
    private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
    private readonly IPropertiesModelRegistry _registry;
    /// <summary>
    /// Holds unwrapped member scopes; being a set, adding an equal scope twice keeps one entry.
    /// Members are added through AddScopes, which folds each new fixed scope into the existing one.
    /// Scopes exposes this same set, so changes made through it skip that merging.
    /// </summary>
    private readonly HashSet<IPropertyOwnerScope> _scopes = new();

    /// <summary>
    /// The identity is generated before the behavior is created, so the behavior receives an
    /// instance whose TypeId and ObjectId are already set.
    /// </summary>
    public UnionPropertyOwnerScope(IPropertiesModelRegistry registry)
    {
        _registry = registry;

        var oid = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(UnionPropertyOwnerScope));
        TypeId = oid.TypeId;
        ObjectId = oid.Id;

        _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
    }

    public UnionPropertyOwnerScope(IPropertiesModelRegistry registry, IEnumerable<IPropertyOwnerScope> scopes) : this(registry)
    {
        AddScopes(scopes);
    }

    /// <summary>
    /// The new scopes are added first, then the members of the given union; all go through
    /// AddScopes, so fixed scopes from both sources end up merged.
    /// </summary>
    public UnionPropertyOwnerScope(IPropertiesModelRegistry registry, IUnionPropertyOwnerScope scope, IEnumerable<IPropertyOwnerScope> scopes) : this(registry, scopes)
    {
        AddScopes(scope.Scopes);
    }

    /// <summary>
    /// Either side that is a union contributes its members instead of itself. For example, base
    /// union {A, B} with input C gives {A, B, C}, and two plain scopes A and C give {A, C}.
    /// </summary>
    public UnionPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope, IPropertyOwnerScope inputScope) : this(registry)
    {
        baseScope = DynamicPropertyOwnerScope.GetInnerScope(baseScope);
        inputScope = DynamicPropertyOwnerScope.GetInnerScope(inputScope);

        var baseUnion = baseScope as UnionPropertyOwnerScope;
        var inputUnion = inputScope as UnionPropertyOwnerScope;
        
        if (baseUnion is not null)
        {
            AddScopes(baseUnion._scopes);

            if (inputUnion is not null)
            {
                AddScopes(inputUnion._scopes);
            }
            else
            {
                AddScope(inputScope);
            }
        }
        else if (inputUnion is not null)
        {
            AddScopes(inputUnion._scopes);

            AddScope(baseScope);
        }
        else
        {
            AddScope(baseScope);
            AddScope(inputScope);
        }
    }

    #region Model

    public DataId ObjectId { get; }

    public MetaClassDataId TypeId { get; }

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;

    /// <summary>
    /// All returns true on an empty sequence and Any returns false, so an empty union is ordered
    /// and fast-containing but has no extra data.
    /// </summary>
    public bool IsOrdered => _scopes.All(t => t.IsOrdered);

    public bool HasExtraData => _scopes.Any(t => t.HasExtraData);

    public bool FastContains => _scopes.All(t => t.FastContains);

    /// <summary>
    /// Group members are counted together by Group.GetCount, and every other member is counted on
    /// its own. The result is a plain sum of these counts, with no removal of owners that appear in
    /// several members. It is cached under this scope's identifier, so a second call with the same
    /// cache information returns at once.
    /// </summary>
    public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner: IPropertyOwner
    {
        var scopeId = CoreObjectIdentifier.Create(TypeId, ObjectId);
        if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(scopeId, out int count)){
            return count;
        }

        var groupScopes = _scopes.OfType<IGroup>().ToList();
        var itemScopes = _scopes.Except(groupScopes).ToList();


        // Keys cannot collide because itemScopes comes from a set and Except yields distinct
        // elements.
        var itemScopesCount = new Dictionary<IPropertyOwnerScope, int>();
        foreach (var scope in itemScopes)
        {
            var c = scope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);
            itemScopesCount.Add(scope, c);
        }

        count = Group.GetCount<TPropertyOwner>(_registry, groupScopes) + itemScopesCount.Sum(t => t.Value);
        scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(scopeId, count);

        return count;
    }
    #endregion

    #region IAccessibleScope

    /// <summary>
    /// The union always reports write access, whatever its members report.
    /// </summary>
    public bool WriteAccess => true;

    #endregion

    #region Implementation of IUnionPropertyOwnerScope

    public ISet<IPropertyOwnerScope> Scopes => _scopes;

    #endregion

    

    #region Implementation of IScope<IPropertyOwnerScope>

    public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
    }

    public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Except(inputScope);
    }

    public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
    {
        return _propertyValueOwnersScopeBehavior.Union(inputScope);
    }

    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
    {
        return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
    }

    #endregion

    public IList<IContract> GetScopeContracts()
    {
        // Distinct keeps the first occurrence of each contract, so the order follows member
        // iteration order.
        return _scopes.SelectMany(scope => scope.GetScopeContracts()).Distinct().ToList();
    }

    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        // Lazy: members are queried only as the caller enumerates the chunks.
        return InnerGetScopeItems<T>(scopeTemporaryCacheInformation).SplitSequence(BufferSize);
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(
            simplify, scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
        where T : class, IPropertyOwner
    {
        // A new cache object is made for each call, so nothing computed here is reused by later
        // calls.
        return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    /// <summary>
    /// Member results are concatenated with no de-duplication, so an identifier found by two
    /// members appears twice.
    /// </summary>
    public IList<PropertyOwnerId> GetOwnerIdentifiers<T>(ObjectCache<PropertyOwnerId, IList<PropertyOwnerId>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        var resultIdentifiers = new List<PropertyOwnerId>();

        foreach (var scope in Scopes)
        {
            resultIdentifiers.AddRange(scope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation));
        }

        return resultIdentifiers;
    }

    /// <summary>
    /// Lazy iterator that yields each matching item once. Members with extra data are asked first
    /// because OrderByDescending places true before false. After each member, the items it matched
    /// are removed from the candidates, so later members check only what remains. For example, with
    /// {a, b, c}, if the first member matches a, the second member sees {b, c}.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        if (_scopes.Count == 0)
        {
            yield break;
        }

        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        var items = new HashSet<IPropertyOwnerScopeItem>(scopeItems);

        foreach (var scope in _scopes.OrderByDescending(t => t.HasExtraData))
        {

            foreach (var propertyOwnerScopeItem in scope.Contains(items, scopeTemporaryCacheInformation))
            {
                if (outScopeItems.Add(propertyOwnerScopeItem))
                {
                    yield return propertyOwnerScopeItem;
                }
            }

            // This runs only after the member's results are fully enumerated, so the set is not
            // changed while that member is reading it.
            items.ExceptWith(outScopeItems);
        }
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

    #region Diagnostic

    /// <summary>
    /// The behavior is traversed at the given level, and each member is traversed at level + 2.
    /// </summary>
    public void Traverse(int level)
    {
        _propertyValueOwnersScopeBehavior.Traverse(level);
        foreach (var scope in _scopes)
        {
            scope.Traverse(level + 2);
        }
    }

    #endregion

    #region Impl

    /// <summary>
    /// A null entry throws partway through, so entries processed before it stay in the set. Each
    /// entry is unwrapped before it is stored, which keeps dynamic wrappers out of the set.
    /// </summary>
    private void AddScopes(IEnumerable<IPropertyOwnerScope> scopes)
    {
        foreach (var propertyOwnerScope in scopes)
        {
            if (propertyOwnerScope == null)
            {
                throw new NullReferenceException();
            }
            
            var inner = DynamicPropertyOwnerScope.GetInnerScope(propertyOwnerScope);
            if (inner is IFixedPropertyOwnerScope newIfs)
            {
                var oldIfs = _scopes
                        .OfType<IFixedPropertyOwnerScope>()
                        .FirstOrDefault();

                if (oldIfs != null)
                {
                    _scopes.Remove(oldIfs);
                    // The existing fixed scope is replaced by one merged with the new one. For
                    // example, a set holding F1, with F2 added, ends up holding
                    // FixedPropertyOwnerScope(F1, F2) instead of F1.
                    inner = new FixedPropertyOwnerScope(_registry, oldIfs, newIfs);
                }
            }

            _scopes.Add(inner);
        }
    }

    private void AddScope(IPropertyOwnerScope scope)
    {
        AddScopes(new[] { scope });
    }

    /// <summary>
    /// Flattens each member's batches into a single stream and yields only items not seen before.
    /// Members with extra data come first, so when two members return an equal item, the copy from
    /// the extra-data member is the one yielded.
    /// </summary>
    private IEnumerable<IPropertyOwnerScopeItem> InnerGetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {

        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        foreach (var scope in _scopes.OrderByDescending(t => t.HasExtraData))
        {

            foreach (var scopeItems in scope.GetScopeItems<T>(scopeTemporaryCacheInformation))
            {

                foreach (var itemRef in scopeItems)
                {
                    if (outScopeItems.Add(itemRef))
                    {
                        yield return itemRef;
                    }
                }


            }
        }
    }

    #endregion

}
