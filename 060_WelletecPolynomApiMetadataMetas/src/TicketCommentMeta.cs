/*
 * Declares the metadata of the ObjectType.TicketMessage object type and takes on the members of
 * IntfTicketCommentsOwnerMeta. It then registers eight attributes: Owner and Author as roles,
 * Header and CanEdit as derived attributes, and Body, IsEdited, DateOfCreation and MessageType as
 * plain attributes. Each returned AttributeMeta is kept in a read-only property named like its
 * registered member, because the registration name comes from nameof.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class TicketCommentMeta : ApiObjectMeta
    {
        public TicketCommentMeta(IntfTicketCommentsOwnerMeta intfTicketCommentsOwnerMeta) : base(ObjectType.TicketMessage)
        {
            RegisterInterface(intfTicketCommentsOwnerMeta);

            Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Role);
            Header = RegisterAttributeMeta(nameof(Header), MemberTypes.DerivedAttribute);
            Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Attribute);
            IsEdited = RegisterAttributeMeta(nameof(IsEdited), MemberTypes.Attribute);
            DateOfCreation = RegisterAttributeMeta(nameof(DateOfCreation), MemberTypes.Attribute);
            Author = RegisterAttributeMeta(nameof(Author), MemberTypes.Role);
            CanEdit = RegisterAttributeMeta(nameof(CanEdit), MemberTypes.DerivedAttribute);
            MessageType = RegisterAttributeMeta(nameof(MessageType), MemberTypes.Attribute);
        }

        public AttributeMeta Owner { get; }

        public AttributeMeta Header { get; }

        public AttributeMeta Body { get; }

        public AttributeMeta IsEdited { get; }

        public AttributeMeta DateOfCreation { get; }

        public AttributeMeta Author { get; }

        public AttributeMeta CanEdit { get; }

        public AttributeMeta MessageType { get; }
    }
}
