/*
 * Builds member metadata with three role attributes, a NextNodes collection and one operation,
 * each kept in a get-only property after registration.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessItemMeta : ApiObjectMeta
	{
		public BusinessProcessItemMeta(ObjectType objectType)
			: base(objectType)
		{
			Lane = RegisterAttributeMeta("Lane", MemberTypes.Role);
			BusinessProcess = RegisterAttributeMeta("BusinessProcess", MemberTypes.Role);
			Definition = RegisterAttributeMeta("Definition", MemberTypes.Role);
			NextNodes = RegisterCollectionMeta("NextNodes");
			// AddNextNodeByNextNode is registered without OperationOptions.Unsafe, unlike the add
			// operation in AccountableSecurityElementsContainerMeta.
			AddNextNodeByNextNode = RegisterOperationMeta("AddNextNodeByNextNode");
		}

		public AttributeMeta Lane { get; }
		public AttributeMeta BusinessProcess { get; }
		public AttributeMeta Definition { get; }
		public CollectionMeta NextNodes { get; }
		public OperationMeta AddNextNodeByNextNode { get; }
	}
}
