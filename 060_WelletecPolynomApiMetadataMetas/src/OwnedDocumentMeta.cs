/*
 * Gives an owned document its metadata by passing the object type to ApiObjectMeta and registering
 * two role attributes, Document and DocumentOwner, each kept in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.OwnedDocument"/>.
	/// </summary>
	public class OwnedDocumentMeta : ApiObjectMeta
	{
		public OwnedDocumentMeta(ObjectType objectType)
			: base(objectType)
		{
			this.Document = this.RegisterAttributeMeta("Document", MemberTypes.Role);
			this.DocumentOwner = this.RegisterAttributeMeta("DocumentOwner", MemberTypes.Role);
		}

		public AttributeMeta Document { get; }
		public AttributeMeta DocumentOwner { get; }
	}
}
