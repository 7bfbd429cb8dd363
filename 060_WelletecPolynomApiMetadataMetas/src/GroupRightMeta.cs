/*
 * Extends the structure right metadata with one derived attribute, IsOverridden, registered after
 * the base constructor has run.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class GroupRightMeta : StructureRightMeta
{
    public GroupRightMeta(ObjectType objectType) : base(objectType)
    {
        IsOverridden = RegisterAttributeMeta("IsOverridden", MemberTypes.DerivedAttribute);
    }

    public AttributeMeta IsOverridden { get; }
}
