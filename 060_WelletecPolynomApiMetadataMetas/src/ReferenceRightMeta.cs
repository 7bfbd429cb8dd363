/*
 * Describes an API object type with one member, Subject, registered as an attribute with the
 * Undefined flag also set.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class ReferenceRightMeta : ApiObjectMeta
{
    public ReferenceRightMeta(ObjectType objectType) : base(objectType)
    {
        Subject = RegisterAttributeMeta("Subject", MemberTypes.Attribute | MemberTypes.Undefined);
    }
    public AttributeMeta Subject { get; }
}
