/*
 * Describes a lane definition object: its type, nature, permissions, owning business-process
 * definition and the item definitions placed in the lane. The constructor registers eight
 * attributes and one collection against the object type passed to the base class. It stores each
 * returned meta in a get-only property that can only be assigned here.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание типов дорожек</summary>
	public class LaneDefinitionMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LaneDefinitionMeta(ObjectType objectType) : base(objectType)
		{
			// Most attributes in this class are registered with Attribute combined with Undefined.
			// BusinessProcessDefinition is the only one registered as a Role.
			LaneDefinitionType = RegisterAttributeMeta("LaneDefinitionType", MemberTypes.Attribute | MemberTypes.Undefined);
			Nature = RegisterAttributeMeta("Nature", MemberTypes.Attribute | MemberTypes.Undefined);
			Permissions = RegisterAttributeMeta("Permissions", MemberTypes.Attribute | MemberTypes.Undefined);
			BusinessProcessDefinition = RegisterAttributeMeta("BusinessProcessDefinition", MemberTypes.Role);
			BusinessProcessItemDefinitions = RegisterCollectionMeta("BusinessProcessItemDefinitions");
			// The four nature flags are registered separately from Nature itself. Each is its own
			// attribute and uses the same Attribute and Undefined combination.
			IsNatureInitiation = RegisterAttributeMeta("IsNatureInitiation", MemberTypes.Attribute | MemberTypes.Undefined);
			IsNatureExecution = RegisterAttributeMeta("IsNatureExecution", MemberTypes.Attribute | MemberTypes.Undefined);
			IsNatureApproving = RegisterAttributeMeta("IsNatureApproving", MemberTypes.Attribute | MemberTypes.Undefined);
			IsNatureFinish = RegisterAttributeMeta("IsNatureFinish", MemberTypes.Attribute | MemberTypes.Undefined);
		}

		/// <summary>Тип дорожки</summary>
		public AttributeMeta LaneDefinitionType { get; }

		/// <summary>Характер</summary>
		public AttributeMeta Nature { get; }

		/// <summary>Права пользователей</summary>
		public AttributeMeta Permissions { get; }

		/// <summary>Определение бизнес-процесса</summary>
		public AttributeMeta BusinessProcessDefinition { get; }

		/// <summary>Описания действий бизнес-процесса в дорожке</summary>
		public CollectionMeta BusinessProcessItemDefinitions { get; }

		/// <summary>Характер - инициация</summary>
		public AttributeMeta IsNatureInitiation { get; }

		/// <summary>Характер - выполнение</summary>
		public AttributeMeta IsNatureExecution { get; }

		/// <summary>Характер - согласование</summary>
		public AttributeMeta IsNatureApproving { get; }

		/// <summary>Характер - завершение</summary>
		public AttributeMeta IsNatureFinish { get; }
	}
}
