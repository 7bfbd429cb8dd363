/*
 * Adds a Rights collection meta to the structure security metadata, registered by name and kept in
 * a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class GroupSecurityMeta : StructureSecurityMeta
{
    public GroupSecurityMeta(ObjectType objectType) : base(objectType)
    {
        Rights = RegisterCollectionMeta("Rights");
    }

    public CollectionMeta Rights { get; }
}
