/*
 * Describes, as an interface meta, the members exposed by an item that owns ticket messages: a
 * comment-permission flag, a message collection, the owning ticket role and one operation that
 * creates a comment. The constructor registers each member once and stores the returned meta in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Интерфейс для входящих в обсуждения сообщений</summary>
	public class IntfTicketMessagesOwnerMeta : InterfaceMeta
	{
		/// <summary> Конструктор. </summary>
		public IntfTicketMessagesOwnerMeta()
		{
			CanComment = RegisterAttributeMeta("CanComment", MemberTypes.Attribute | MemberTypes.Undefined);
			Messages = RegisterCollectionMeta("Messages");
			OwnerTicket = RegisterAttributeMeta("OwnerTicket", MemberTypes.Role);
			CreateCommentByBody = RegisterOperationMeta("CreateCommentByBody");
		}

		/// <summary>Разрешено комментировать</summary>
		public AttributeMeta CanComment { get; }

		/// <summary>Комментарии</summary>
		public CollectionMeta Messages { get; }

		/// <summary>Обсуждение</summary>
		public AttributeMeta OwnerTicket { get; }

		/// <summary>Создать комментарий по тексту</summary>
		public OperationMeta CreateCommentByBody { get; }
	}
}
