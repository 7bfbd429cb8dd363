/*
 * Exposes a document catalog that owns document groups and can also serve as a property-owner
 * scope. DocumentGroups is cached in a field the first time it is read. Most other members hand a
 * Meta descriptor and an argument array to ProxyClient. The enumeration methods wrap a factory in
 * DirectEnumerable so that the request runs only when enumeration starts. The set operations build
 * a DynamicPropertyOwnerScope from this catalog and another scope.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Objects;

internal class DocumentCatalog(ApiObjectMeta apiObjectMeta, int objectId)
    : MultiCatalog(apiObjectMeta, objectId), IDocumentCatalog
{
    #region StructureCollections

    /// <summary>
    /// Starts unset and is filled on the first read of DocumentGroups, which passes it by ref to
    /// EnsureManagedCollection.
    /// </summary>
    private ManagedApiCollection _documentGroups;

    public IApiReadOnlyCollection<IDocumentGroup> DocumentGroups 
        => EnsureManagedCollection<IDocumentGroup>(Meta.IntfDocumentGroupOwner.DocumentGroups, ref _documentGroups);

    #endregion

    #region Methods

    /// <summary>
    /// Nullable arguments are sent as given, and storageType is sent as a byte.
    /// </summary>
    public IDocumentGroup CreateDocumentGroup(string name, bool? isEntry = null, int? iconCode = null, Guid? id = null, 
        ObjectStorageType storageType = ObjectStorageType.Persistent) 
        => ProxyClient.Execute<IDocumentGroup, IDocumentCatalog>(this, Meta.DocumentCatalog.CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType, 
            [name, isEntry, iconCode, id, (byte)storageType]);

    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        // The object type is resolved once, when GetEnumerable is called, and not on each
        // enumeration.
        int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        // The lambda runs on every GetEnumerator call, so each foreach issues a new
        // ExecuteApiDataCollection request.
        return new DirectEnumerable<T>(()
            => new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IDocumentCatalog>(this,
                Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, [objectType])));
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
    {
        ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
        return new DirectEnumerable<IPropertyOwnerScopeItem>(()
            => new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, 
                ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
    }

    /// <summary>
    /// Except, Intersect and Union always pass LinkedWithOptions.Any, and only LinkedWith lets the
    /// caller choose the options.
    /// </summary>
    public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);

    public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);

    public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);

    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        => DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);

    public bool Contains(IPropertyOwner propertyOwner)
        => ProxyClient.Execute<bool, IDocumentCatalog>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, [propertyOwner]);

    /// <summary>
    /// Unlike GetEnumerable, this runs the request immediately and returns a collection.
    /// </summary>
    public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
    {
        int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.ExecuteCollection<T, IDocumentCatalog>(this,
            Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, [objectType]);
    }

    #endregion Methods
}
