/*
 * Builds member metadata for one group object type: five caller-supplied interface descriptors are
 * registered first, then one role attribute and two operations, each kept in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BaseGroupMeta : ApiObjectMeta
	{
		public BaseGroupMeta(ObjectType objectType, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(objectType)
		{
			RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);
			RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);

			// BaseParentGroup is registered as a Role. GetPath and CreateTableAsync are registered
			// below with no OperationOptions argument.
			BaseParentGroup = RegisterAttributeMeta("BaseParentGroup", MemberTypes.Role);
			GetPath = RegisterOperationMeta("GetPath");
			CreateTableAsync = RegisterOperationMeta("CreateTableAsync");
		}

		public AttributeMeta BaseParentGroup { get; }
		public OperationMeta GetPath { get; }
		public OperationMeta CreateTableAsync { get; }
	}
}
