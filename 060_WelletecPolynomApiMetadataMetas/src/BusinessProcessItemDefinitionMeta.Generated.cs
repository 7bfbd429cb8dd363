/*
 * Builds member metadata with a LaneDefinition role and a NextNodes collection, mirroring the Lane
 * and NextNodes names used in BusinessProcessItemMeta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessItemDefinitionMeta : ApiObjectMeta
	{
		public BusinessProcessItemDefinitionMeta(ObjectType objectType)
			: base(objectType)
		{
			LaneDefinition = RegisterAttributeMeta("LaneDefinition", MemberTypes.Role);
			NextNodes = RegisterCollectionMeta("NextNodes");
		}

		public AttributeMeta LaneDefinition { get; }
		public CollectionMeta NextNodes { get; }
	}
}
