/*
 * Base of the security descriptors shown here. It registers the description, codeable and
 * external-id interfaces, then a SecurityManager attribute flagged Attribute and Undefined.
 * SecurityAccessSubjectMeta, and through it RoleMeta, build on these registrations.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SecurityElementMeta : ApiObjectMeta
{
    public SecurityElementMeta(
        ObjectType objectType, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta) : base(objectType)
    {
        this.RegisterInterface(intfAbleToHaveDescriptionMeta);
        this.RegisterInterface(intfCodeableApiObjectMeta);
        this.RegisterInterface(intfAbleToHaveExternalIdMeta);

        SecurityManager = RegisterAttributeMeta("SecurityManager", MemberTypes.Attribute | MemberTypes.Undefined);
    }
    public AttributeMeta SecurityManager { get; }
}
