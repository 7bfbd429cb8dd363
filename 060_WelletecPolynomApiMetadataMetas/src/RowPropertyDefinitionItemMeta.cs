/*
 * Describes an API object type that registers two caller-supplied interfaces, deleteable and id,
 * and then one member, Position, registered as a DerivedAttribute rather than a plain attribute.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RowPropertyDefinitionItemMeta : ApiObjectMeta
{
    public RowPropertyDefinitionItemMeta(
        ObjectType objectType, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType)
    {
        this.RegisterInterface(intfDeleteableApiObjectMeta);
        this.RegisterInterface(intfAbleToHaveIdMeta);

        Position = RegisterAttributeMeta("Position", MemberTypes.DerivedAttribute);
    }
    public AttributeMeta Position { get; }
}
