/*
 * Describes an API object type with four plain attributes: GroupNumber, CatalogNumber,
 * ReferenceNumber and VaultNumber. They are registered in that order, and each is exposed through
 * a get-only property assigned once in the constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SerialNumbersMeta : ApiObjectMeta
{
    public SerialNumbersMeta(ObjectType objectType) : base(objectType)
    {
        GroupNumber = RegisterAttributeMeta("GroupNumber", MemberTypes.Attribute);
        CatalogNumber = RegisterAttributeMeta("CatalogNumber", MemberTypes.Attribute);
        ReferenceNumber = RegisterAttributeMeta("ReferenceNumber", MemberTypes.Attribute);
        VaultNumber = RegisterAttributeMeta("VaultNumber", MemberTypes.Attribute);
    }
    public AttributeMeta GroupNumber { get; }
    public AttributeMeta CatalogNumber { get; }
    public AttributeMeta ReferenceNumber { get; }
    public AttributeMeta VaultNumber { get; }
}
