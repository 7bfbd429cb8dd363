/*
 * Builds member metadata with two attributes registered by name only; DateOfCompletion here has no
 * MemberTypes argument, whereas BusinessProcessDisplayItemMeta registers an attribute of the same
 * name as DerivedAttribute.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessDisplayItemStoredMeta : ApiObjectMeta
	{
		public BusinessProcessDisplayItemStoredMeta(ObjectType objectType)
			: base(objectType)
		{
			DateOfCompletion = RegisterAttributeMeta("DateOfCompletion");
			UserTask = RegisterAttributeMeta("UserTask");
		}

		public AttributeMeta DateOfCompletion { get; }
		public AttributeMeta UserTask { get; }
	}
}
