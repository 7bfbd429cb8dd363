/*
 * Client-side proxy for a link object on a remote model. Scalar properties read through
 * RequestData and collections through EnsureManagedCollection, each given a ref to its own backing
 * field. Methods forward to ProxyClient with the metadata entry of the remote operation. SetValue
 * writes the same scalar fields when values arrive by metadata index. The scope methods combine
 * this link with another scope into a DynamicPropertyOwnerScope.
 */
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

[ApiObjectContainer(typeof(ILink))]
internal class Link : ApiObject, ILink
{
    /// <summary>
    /// The scalar fields are filled by SetValue and handed by ref to RequestData by the matching
    /// property.
    /// </summary>
    private string _name;
    private ILinkDefinitionEnd _linkDefinitionEnd;
    /// <summary>
    /// The collection fields are only touched by EnsureManagedCollection; SetValue never assigns
    /// them.
    /// </summary>
    private ManagedApiCollection _linkedItems;
    private ManagedApiCollection _linkedInstances;
    private ILinkable _sourceLinkedItem;

    public Link(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    /// <inheritdoc />
    public string Name => RequestData(Meta.Link, Meta.IntfAbleToHaveName.Name, ref _name);

    /// <inheritdoc />
    public ILinkDefinitionEnd LinkDefinitionEnd => RequestData(Meta.Link.LinkDefinitionEnd, ref _linkDefinitionEnd);

    /// <inheritdoc />
    public IApiReadOnlyCollection<ILinkable> LinkedItems => EnsureManagedCollection<ILinkable>(Meta.Link.LinkedItems, ref _linkedItems);

    /// <inheritdoc />
    public IApiReadOnlyCollection<ILinkInstance> LinkedInstances => EnsureManagedCollection<ILinkInstance>(Meta.Link.LinkedInstances, ref _linkedInstances);

    /// <inheritdoc />
    public ILinkable SourceLinkedItem => RequestData(Meta.Link.SourceLinkedItem, ref _sourceLinkedItem);

    /// <inheritdoc />
    public ILinkInstance GetLinkInstance(ILinkable linkable)
    {
        // The linkable is sent as the argument of the remote GetLinkInstanceByLinkable operation,
        // and the result is typed as ILinkInstance.
        return ProxyClient.Execute<ILinkInstance, ILink>(this, Meta.Link.GetLinkInstanceByLinkable, linkable);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
    {
        // Except, Intersect and Union always pass LinkedWithOptions.Any; only LinkedWith forwards
        // caller-chosen options.
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
    }

    /// <inheritdoc />
    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
    }

    /// <inheritdoc />
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        // The CLR type T is mapped to its API object type and sent as an int argument.
        int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        // Because the remote call sits inside the lambda, nothing is requested here; it runs only
        // when DirectEnumerable invokes the factory.
        return new DirectEnumerable<T>(() => new DirectEnumerator<T>(ProxyClient,
            ProxyClient.ExecuteApiDataCollection<T, ILink>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType)));
    }

    /// <inheritdoc />
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
    {
        // Unlike GetEnumerable, the ObjectType value is passed on without an int cast.
        ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
        return new DirectEnumerable<IPropertyOwnerScopeItem>(() => new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient,
            ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
    }

    /// <inheritdoc />
    public bool Contains(IPropertyOwner propertyOwner)
    {
        return ProxyClient.Execute<bool, ILink>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
    }

    /// <inheritdoc />
    public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
    {
        var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.ExecuteCollection<T, ILink>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
    }

    /// <summary>
    /// Base fields get the first chance; a true result from any branch means the index was
    /// consumed.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        // Name belongs to an interface, so its Match call is also given Meta.Link.
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.Link, index))
        {
            _name = (string)value;
            return true;
        }

        if (Meta.Link.LinkDefinitionEnd.Match(index))
        {
            _linkDefinitionEnd = (ILinkDefinitionEnd)value;
            return true;
        }

        if (Meta.Link.SourceLinkedItem.Match(index))
        {
            _sourceLinkedItem = (ILinkable)value;
            return true;
        }

        // False tells the caller this index belongs to none of the fields handled here.
        return false;
    }
}
