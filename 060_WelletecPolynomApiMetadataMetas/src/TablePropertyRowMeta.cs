/*
 * Describes the metadata of a row inside a table property value. The constructor first registers
 * four interface metas. It then registers three members, Owner, OwningValue and Position, all as
 * Role, each kept in a getter-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TablePropertyRowMeta : ApiObjectMeta
{
	public TablePropertyRowMeta(
		ObjectType objectType,
		IntfPropertyOwnerMeta intfPropertyOwnerMeta,
		IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
		IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
		IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta
	)
		: base(objectType)
	{
		RegisterInterface(intfPropertyOwnerMeta);
		RegisterInterface(intfPropertyValueOwnerMeta);
		RegisterInterface(intfAbleToHaveIdMeta);
		RegisterInterface(intfDeleteableApiObjectMeta);
		Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Role);
		OwningValue = RegisterAttributeMeta(nameof(OwningValue), MemberTypes.Role);
		// Position is registered as a Role like the two owner links, not as a plain Attribute.
		Position = RegisterAttributeMeta(nameof(Position), MemberTypes.Role);
	}

	public AttributeMeta Owner { get; }
	public AttributeMeta OwningValue { get; }
	public AttributeMeta Position { get; }
}
