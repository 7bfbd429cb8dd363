/*
 * Describes the metadata of a ticket message. The constructor first registers two interface metas.
 * It then registers nine attributes, every one with Attribute and Undefined combined by bitwise
 * or, and stores each handle in a getter-only property. No collections or operations are
 * registered, and every name comes from nameof, so it tracks property renames.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TicketMessageMeta : ApiObjectMeta
{
	public TicketMessageMeta(
		ObjectType objectType,
		IntfTicketMessagesOwnerMeta intfTicketMessagesOwnerMeta,
		IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta)
		: base(objectType)
	{
		RegisterInterface(intfTicketMessagesOwnerMeta);
		RegisterInterface(intfDeleteableApiObjectMeta);
		CanEdit = RegisterAttributeMeta(nameof(CanEdit), MemberTypes.Attribute | MemberTypes.Undefined);
		// Owner is registered here as an Attribute with Undefined, unlike the Owner members of the
		// table metas, which are registered as Role or RoleDefault.
		Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Attribute | MemberTypes.Undefined);
		Header = RegisterAttributeMeta(nameof(Header), MemberTypes.Attribute | MemberTypes.Undefined);
		// HeaderStored is registered as a separate attribute beside Header, with the same flags.
		HeaderStored = RegisterAttributeMeta(nameof(HeaderStored), MemberTypes.Attribute | MemberTypes.Undefined);
		Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Attribute | MemberTypes.Undefined);
		IsEdited = RegisterAttributeMeta(nameof(IsEdited), MemberTypes.Attribute | MemberTypes.Undefined);
		DateOfCreation = RegisterAttributeMeta(nameof(DateOfCreation), MemberTypes.Attribute | MemberTypes.Undefined);
		Author = RegisterAttributeMeta(nameof(Author), MemberTypes.Attribute | MemberTypes.Undefined);
		MessageType = RegisterAttributeMeta(nameof(MessageType), MemberTypes.Attribute | MemberTypes.Undefined);
	}

	public AttributeMeta CanEdit { get; }
	public AttributeMeta Owner { get; }
	public AttributeMeta Header { get; }
	public AttributeMeta HeaderStored { get; }
	public AttributeMeta Body { get; }
	public AttributeMeta IsEdited { get; }
	public AttributeMeta DateOfCreation { get; }
	public AttributeMeta Author { get; }
	public AttributeMeta MessageType { get; }
}
