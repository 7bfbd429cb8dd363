/*
 * Client-side proxy for a catalog of link definition groups. It exposes the top-level groups as a
 * managed collection and creates new groups through a remote call.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

[ApiObjectContainer(typeof(ILinkDefCatalog))]
internal class LinkDefCatalog : BaseCatalog, ILinkDefCatalog
{
    private ManagedApiCollection _linkDefGroups;
    
    public LinkDefCatalog(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    /// <inheritdoc />
    public IApiReadOnlyCollection<ILinkDefGroup> LinkDefGroups => EnsureManagedCollection<ILinkDefGroup>(Meta.IntfLinkDefGroupOwner.LinkDefGroups, ref _linkDefGroups);

    /// <inheritdoc />
    public ILinkDefGroup CreateLinkDefGroup(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
    {
        // The storage type travels as a byte, and a null id is passed through unchanged.
        return ProxyClient.Execute<ILinkDefGroup, ILinkDefCatalog>(this, Meta.LinkDefCatalog.CreateLinkDefGroupByNameAndIdAndStorageType,
            name, id, (byte)storageType);
    }
}
