/*
 * Builds member metadata for one command type: a caller-supplied name interface descriptor is
 * registered first, then an icon attribute, a derived attribute and one operation.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessCommandMeta : ApiObjectMeta
	{
		public BusinessProcessCommandMeta(ObjectType objectType, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
			: base(objectType)
		{
			RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);

			IconCode = RegisterAttributeMeta("IconCode", MemberTypes.Attribute);
			IsUserCommentNeeded = RegisterAttributeMeta("IsUserCommentNeeded", MemberTypes.DerivedAttribute);
			// ExecuteByComment is the only member in this class registered with
			// OperationOptions.Unsafe.
			ExecuteByComment = RegisterOperationMeta("ExecuteByComment", OperationOptions.Unsafe);
		}

		public AttributeMeta IconCode { get; }
		public AttributeMeta IsUserCommentNeeded { get; }
		public OperationMeta ExecuteByComment { get; }
	}
}
