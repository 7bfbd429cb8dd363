/*
 * Names a property owner scope whose source is either another scope or an explicit list of owners,
 * and describes itself as object data. Outside subclasses, instances come from the two factory
 * methods. Each factory draws a fresh object id from the session's generator and attaches the
 * proxy client before returning.
 */
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Api.Objects;

internal class NamedPropertyOwnerScope : PropertyOwnerScope, INamedPropertyOwnerScope
{
    #region fields

    private readonly IReadOnlyCollection<IPropertyOwner> _owners;
    private readonly IPropertyOwnerScope _scope;

    #endregion

    #region constructors

    /// <summary>
    /// The object type of this meta is passed to the id generator.
    /// </summary>
    protected NamedPropertyOwnerScope(IPropertyOwnerScope scope, IEnumerable<IPropertyOwner> owners, string name,
        IObjectIdGenerator objectIdGenerator)
        : base(
            Meta.Meta.NamedPropertyOwnerScope,
            objectIdGenerator.GetNextObjectId((int) Meta.Meta.NamedPropertyOwnerScope.ObjectType))
    {
        _scope = scope;
        Name = name;
        // Copies the owners into a new list, so later changes to the caller's sequence are not
        // seen. A null owners argument stays null, which is what CreateByScope passes.
        _owners = owners != null ? new List<IPropertyOwner>(owners) : null;
    }

    #endregion

    #region properties

    public string Name { get; }

    /// <summary>
    /// Once the scope exists, only the type and identifier are sent. Before that, the payload also
    /// carries the name, the source scope and the owners, each passed through GetStrongApiEntity.
    /// The owners array is null when the scope was built from another scope.
    /// </summary>
    protected override ApiObjectData GetObjectData()
    {
        if (IsExists)
        {
            return new ApiObjectData(Meta.Meta.NamedPropertyOwnerScope.ObjectType, Identifier);
        }

        return new ApiObjectData(Meta.Meta.NamedPropertyOwnerScope.ObjectType, Identifier,
            new object[] {Name, GetStrongApiEntity(_scope), _owners?.Select(GetStrongApiEntity).ToArray()});
    }

    #endregion

    #region methods

    /// <summary>
    /// Leaves the owners null, so the source scope defines the contents.
    /// </summary>
    public static NamedPropertyOwnerScope CreateByScope(IProxyClient proxyClient, IPropertyOwnerScope scope,
        string name)
    {
        NamedPropertyOwnerScope namedScope = new NamedPropertyOwnerScope(scope, null, name,
            proxyClient.Session.ObjectIdGenerator);
        namedScope.InnerSetProxyClient(proxyClient);
        return namedScope;
    }

    /// <summary>
    /// Leaves the source scope null and keeps a snapshot of the given owners.
    /// </summary>
    public static NamedPropertyOwnerScope CreateByOwners(IProxyClient proxyClient,
        IEnumerable<IPropertyOwner> owners, string name)
    {
        NamedPropertyOwnerScope namedScope = new NamedPropertyOwnerScope(null, owners, name,
            proxyClient.Session.ObjectIdGenerator);
        namedScope.InnerSetProxyClient(proxyClient);
        return namedScope;
    }

    #endregion
}
