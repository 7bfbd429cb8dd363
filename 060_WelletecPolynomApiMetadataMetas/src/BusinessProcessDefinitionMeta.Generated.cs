/*
 * Builds member metadata with two role attributes, StartEvent and FinishEvent, and a Lanes
 * collection; BusinessProcessMeta registers the same three names alongside Context and
 * CurrentNode.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessDefinitionMeta : ApiObjectMeta
	{
		public BusinessProcessDefinitionMeta(ObjectType objectType)
			: base(objectType)
		{
			StartEvent = RegisterAttributeMeta("StartEvent", MemberTypes.Role);
			FinishEvent = RegisterAttributeMeta("FinishEvent", MemberTypes.Role);
			Lanes = RegisterCollectionMeta("Lanes");
		}

		public AttributeMeta StartEvent { get; }
		public AttributeMeta FinishEvent { get; }
		public CollectionMeta Lanes { get; }
	}
}
