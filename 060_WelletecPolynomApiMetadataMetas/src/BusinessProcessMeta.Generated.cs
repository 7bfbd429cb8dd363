/*
 * Builds member metadata with four role attributes and a Lanes collection, repeating the
 * StartEvent, FinishEvent and Lanes names of BusinessProcessDefinitionMeta and adding Context and
 * CurrentNode.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessMeta : ApiObjectMeta
	{
		public BusinessProcessMeta(ObjectType objectType)
			: base(objectType)
		{
			Context = RegisterAttributeMeta("Context", MemberTypes.Role);
			StartEvent = RegisterAttributeMeta("StartEvent", MemberTypes.Role);
			FinishEvent = RegisterAttributeMeta("FinishEvent", MemberTypes.Role);
			CurrentNode = RegisterAttributeMeta("CurrentNode", MemberTypes.Role);
			Lanes = RegisterCollectionMeta("Lanes");
		}

		public AttributeMeta Context { get; }
		public AttributeMeta StartEvent { get; }
		public AttributeMeta FinishEvent { get; }
		public AttributeMeta CurrentNode { get; }
		public CollectionMeta Lanes { get; }
	}
}
