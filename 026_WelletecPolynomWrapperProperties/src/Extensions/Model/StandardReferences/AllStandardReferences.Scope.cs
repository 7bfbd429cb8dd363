/*
 * Makes the all-standard-references object usable as a property owner scope over what the standard
 * references reach. Most set operations, enumerations and single-owner membership checks are
 * delegated to the scope behavior created in the constructor. Scope contracts and owner
 * identifiers come from the registry's query system instead. GetScopeItems walks the registry's
 * references once for each requested owner kind. It shares one hash set across the kinds, so a
 * scope item is yielded at most once, and it drops batches that become empty after that filtering.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

public partial class AllStandardReferences : IOwnerScope
{

    #region IPropertyOwnerScope

    /// <summary>
    /// These three flags are constants for this scope, whatever references the registry currently
    /// holds.
    /// </summary>
    public bool IsOrdered => false;

    public bool HasExtraData => false;

    public bool FastContains => true;

    /// <summary>
    /// No count is computed: int.MaxValue is returned for every owner type, and the cache argument
    /// is ignored.
    /// </summary>
    public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner => int.MaxValue;

    /// <summary>
    /// The set operations are explicit interface implementations that forward to the behavior,
    /// which was created with this object as its scope.
    /// </summary>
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

    /// <summary>
    /// Contracts are requested from the query system rather than derived from the references
    /// themselves.
    /// </summary>
    public IList<IContract> GetScopeContracts()
    {
        return _registry.QueriesSystem.RequestAllStandardReferencesScopeContracts();
    }

    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        // The owner type selects the branches below: when IsInterface is true all seven kinds run
        // in turn, otherwise only the branch whose kind flag is set.
        var ownerType = new PropertyOwnerType(typeof(T));

        // Shared by every branch, so an item already yielded for an earlier kind is filtered out
        // of later kinds.
        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        var allStandardReferences = _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;

        if (ownerType.IsInterface || ownerType.IsElement)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<IElement>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsDocument)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsFile)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IFile>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsViewpoint)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<IViewpoint>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsGroup)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<IGroup>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsLinkInstance)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<ILinkInstance>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
        if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
        {
            foreach (var scopeItems in GetScopeItemsForReferences<ITablePropertyRow>(allStandardReferences, outScopeItems))
            {
                yield return scopeItems;
            }
        }
    }

    /// <summary>
    /// Lazily maps each reference to its scope-item batches for T and keeps only items not yet in
    /// outScopeItems. HashSet.Add returns false for an item already present. For example, batches
    /// [a,b] and then [b,c] yield [a,b] and [c], and a batch made only of items already seen is
    /// dropped.
    /// </summary>
    private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForReferences<T>(IEnumerable<IReference> references, HashSet<IPropertyOwnerScopeItem> outScopeItems) where T : class, IPropertyOwner
    {
        // One fresh cache is shared by all references for this kind; the cache passed to
        // GetScopeItems is not used here.
        var scopesCache = new ScopeTemporaryCacheInformation();

        // Because the query is lazy, items enter outScopeItems only while the caller enumerates
        // the result, so filtering depends on enumeration order.
        return references.SelectMany(rootNode => rootNode.GetScopeItems<T>(scopesCache))
                      .Select(scopeItems => scopeItems.Where(outScopeItems.Add).ToList())
                      .Where(items => items.Count > 0);
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    /// <summary>
    /// The convenience overloads create a fresh cache per call, so nothing cached by one call is
    /// seen by another.
    /// </summary>
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
    {
        return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    /// <summary>
    /// The cache arguments are ignored; identifiers from every query returned for T are
    /// concatenated in order, duplicates included.
    /// </summary>
    public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        var identifiers = new List<CoreObjectIdentifier>();

        foreach (var query in _registry.QueriesSystem.RequestAllReferencesAsScopeQueries<T>())
        {
            identifiers.AddRange(query.Execute());
        }

        return identifiers;
    }

    /// <summary>
    /// Every passed item is returned unchanged, treating all of them as members of this scope; the
    /// cache is ignored.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return scopeItems;
    }

    /// <summary>
    /// A single owner is checked by the behavior, unlike the batch overload above, which accepts
    /// everything.
    /// </summary>
    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
    }

    public bool Contains(IPropertyOwner propertyOwner)
    {
        return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
    }

    public void Traverse(int level)
    {
        _propertyValueOwnersScopeBehavior.Traverse(level);
    }

    #endregion
}
