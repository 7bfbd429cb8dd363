/*
 * Base for scopes of property owners. Except, Intersect, Union and LinkedWith compute nothing
 * locally; each builds a DynamicPropertyOwnerScope over this scope and the argument, with the
 * matching meta. Contents, membership and enumeration are all asked of the proxy client, so
 * ProxyClient must be set before these calls. Enumerators are requested inside a factory passed to
 * DirectEnumerable rather than at call time.
 */
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal abstract class PropertyOwnerScope : ApiObject, IPropertyOwnerScope
{
    #region constructors

    /// <summary>
    /// New scopes start in Created, so IsExists stays false until the inner state becomes Current.
    /// </summary>
    protected PropertyOwnerScope(ApiObjectMeta meta, int objectId) : base(meta, objectId)
    {
        State = ObjectState.Created;
    }

    #endregion

    #region proterties

    /// <summary>
    /// Subclasses use this to choose between sending just an identifier and sending the full
    /// definition.
    /// </summary>
    protected virtual bool IsExists => InnerState == ObjectState.Current;

    #endregion

    #region methods

    /// <summary>
    /// Except, Intersect and Union always pass LinkedWithOptions.Any; only LinkedWith forwards the
    /// caller's options.
    /// </summary>
    public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.Meta.ExceptPropertyOwnerScope,
            LinkedWithOptions.Any);
    }

    public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.Meta.IntersectPropertyOwnerScope,
            LinkedWithOptions.Any);
    }

    public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.Meta.UnionPropertyOwnerScope,
            LinkedWithOptions.Any);
    }

    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
    {
        return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.Meta.LinkedWithPropertyOwnerScope,
            options);
    }

    public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
    {
        return ProxyClient.CreatePropertyOwnerScopeContentCollection<T>(this);
    }

    public bool Contains(IPropertyOwner propertyOwner)
    {
        return ProxyClient.ScopeContainsOwner(this, propertyOwner);
    }

    /// <summary>
    /// The object type is resolved from T at call time. The items enumerator itself is created only
    /// when DirectEnumerable invokes the factory.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify) where T : class, IPropertyOwner
    {
        ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
        return new DirectEnumerable<IPropertyOwnerScopeItem>(() =>
            new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient,
            ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)
        ));
    }

    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        return new DirectEnumerable<T>(() =>
            new DirectEnumerator<T>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeEnumerator<T>(this)
        ));
    }

    /// <summary>
    /// Picks a typed collection bound to the scope's session by exact type match. An interface
    /// derived from one of the listed types does not match and ends in ArgumentOutOfRangeException.
    /// IPropertyOwner itself is accepted as the most general choice.
    /// </summary>
    public static ApiCollection CreateScopeCollection<T>(ApiObject scope) where T : class, IPropertyOwner
    {
        Type type = typeof(T);
        if (type == typeof(IElement))
        {
            return new TypedApiCollection<IElement>(scope.ProxyClient.Session);
        }

        if (type == typeof(IDocument))
        {
            return new TypedApiCollection<IDocument>(scope.ProxyClient.Session);
        }

        if (type == typeof(IFile))
        {
            return new TypedApiCollection<IFile>(scope.ProxyClient.Session);
        }

        if (type == typeof(IGroup))
        {
            return new TypedApiCollection<IGroup>(scope.ProxyClient.Session);
        }

        if (type == typeof(IViewpoint))
        {
            return new TypedApiCollection<IViewpoint>(scope.ProxyClient.Session);
        }

        if (type == typeof(ILinkInstance))
        {
            return new TypedApiCollection<ILinkInstance>(scope.ProxyClient.Session);
        }

        if (type == typeof(IPropertyOwner))
        {
            return new TypedApiCollection<IPropertyOwner>(scope.ProxyClient.Session);
        }

        throw new ArgumentOutOfRangeException();
    }

    #endregion
}
