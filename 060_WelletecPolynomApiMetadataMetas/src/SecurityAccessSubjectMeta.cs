/*
 * Adds the id interface to SecurityElementMeta. Three of its four interface descriptors go to the
 * base constructor, and the id descriptor is registered here, after the base registrations.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class SecurityAccessSubjectMeta : SecurityElementMeta
{
    public SecurityAccessSubjectMeta(
        ObjectType objectType, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta) : base(objectType, intfAbleToHaveDescriptionMeta, intfCodeableApiObjectMeta, intfAbleToHaveExternalIdMeta)
    {
        this.RegisterInterface(intfAbleToHaveIdMeta);
    }
}
