/*
 * Client-side proxy for a group of link definitions, which can nest under another group or a
 * catalog. It exposes child groups, link definitions and the parent group. It forwards creating,
 * moving and deleting to remote operations. SetValue caches only the parent group; the collections
 * go through EnsureManagedCollection.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

[ApiObjectContainer(typeof(ILinkDefGroup))]
internal class LinkDefGroup : BaseGroup, ILinkDefGroup
{
    private ManagedApiCollection _linkDefGroups;
    private ILinkDefGroup _parentGroup;
    private ManagedApiCollection _linkDefinitions;
    
    public LinkDefGroup(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
    
    /// <inheritdoc />
    public IApiReadOnlyCollection<ILinkDefGroup> LinkDefGroups => EnsureManagedCollection<ILinkDefGroup>(Meta.IntfLinkDefGroupOwner.LinkDefGroups, ref _linkDefGroups);

    /// <inheritdoc />
    public ILinkDefGroup ParentGroup => RequestData(Meta.LinkDefGroup.ParentGroup, ref _parentGroup);

    /// <inheritdoc />
    public IApiReadOnlyCollection<ILinkDefinition> LinkDefinitions => EnsureManagedCollection<ILinkDefinition>(Meta.LinkDefGroup.LinkDefinitions, ref _linkDefinitions);

    /// <inheritdoc />
    public ILinkDefGroup CreateLinkDefGroup(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
    {
        return ProxyClient.Execute<ILinkDefGroup, ILinkDefGroup>(this, Meta.LinkDefGroup.CreateLinkDefGroupByNameAndIdAndStorageType,
            name, id, (byte)storageType);
    }

    /// <inheritdoc />
    public bool CanMoveTo(ILinkDefGroupOwner destinationGroupOwner)
    {
        // This lets a caller check a destination before calling MoveTo, which sends the same
        // argument to a separate operation.
        return ProxyClient.Execute<bool, ILinkDefGroup>(this, Meta.LinkDefGroup.CanMoveToByDestinationGroupOwner, destinationGroupOwner);
    }

    /// <inheritdoc />
    public void MoveTo(ILinkDefGroupOwner destinationGroupOwner)
    {
        ProxyClient.Execute<ILinkDefGroup>(this, Meta.LinkDefGroup.MoveToByDestinationGroupOwner, destinationGroupOwner);
    }

    /// <inheritdoc />
    public ILinkDefinition CreateLinkDefinition(string sourceName, string destinationName, LinkEndMultiplicity? sourceMultiplicity = null,
        LinkEndMultiplicity? destinationMultiplicity = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent,
        Guid? sourceEndId = null, Guid? destinationEndId = null)
    {
        // The multiplicities are cast to int? so an omitted one stays null. The storage type is
        // sent as a byte, and the ids are passed through.
        return ProxyClient.Execute<ILinkDefinition, ILinkDefGroup>(this, Meta.LinkDefGroup.CreateLinkDefinitionBySourceNameAndDestinationNameAndSourceMultiplicityAndDestinationMultiplicityAndIdAndStorageTypeAndSourceEndIdAndDestinationEndId,
            sourceName, destinationName, (int?)sourceMultiplicity, (int?)destinationMultiplicity, id, (byte)storageType, sourceEndId, destinationEndId);
    }

    /// <inheritdoc />
    public void Delete()
    {
        // Deletion goes through the inherited DeleteThis with no extra steps.
        DeleteThis();
    }

    /// <summary>
    /// Only ParentGroup is handled at this level; other indexes fall to the base or return false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.LinkDefGroup.ParentGroup.Match(index))
        {
            _parentGroup = (ILinkDefGroup)value;
            return true;
        }

        return false;
    }
}
