/*
 * Describes a lane object: its definition, the business-process items it holds, a current user,
 * the users available to it and one operation that adds an available user. The constructor
 * registers each member once and exposes it through a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание дорожек</summary>
	public class LaneMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LaneMeta(ObjectType objectType) : base(objectType)
		{
			Definition = RegisterAttributeMeta("Definition", MemberTypes.Attribute | MemberTypes.Undefined);
			BusinessProcessItems = RegisterCollectionMeta("BusinessProcessItems");
			User = RegisterAttributeMeta("User", MemberTypes.Attribute | MemberTypes.Undefined);
			AvailableUsers = RegisterCollectionMeta("AvailableUsers");
			// This is the only registration in the class that passes OperationOptions.Unsafe.
			AddAvailableUserByUser = RegisterOperationMeta("AddAvailableUserByUser", OperationOptions.Unsafe);
		}

		/// <summary>Определение</summary>
		public AttributeMeta Definition { get; }

		/// <summary>Описания выполняемых действий</summary>
		public CollectionMeta BusinessProcessItems { get; }

		/// <summary>Текущий пользователь</summary>
		public AttributeMeta User { get; }

		/// <summary>Доступные пользователи</summary>
		public CollectionMeta AvailableUsers { get; }

		/// <summary>Добавить доступного пользователя по пользователю. Небезопасное</summary>
		public OperationMeta AddAvailableUserByUser { get; }
	}
}
