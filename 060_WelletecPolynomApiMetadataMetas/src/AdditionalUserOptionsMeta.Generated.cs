/*
 * Builds the member metadata for one API object type: one collection and two plain attributes,
 * each registered through the ApiObjectMeta helpers under a name string that matches the property
 * storing its descriptor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class AdditionalUserOptionsMeta : ApiObjectMeta
	{
		public AdditionalUserOptionsMeta(ObjectType objectType)
			: base(objectType)
		{
			UserOptionsForRestrictedLists = RegisterCollectionMeta("UserOptionsForRestrictedLists");
			IsSuitableForAllRestrictedLists = RegisterAttributeMeta("IsSuitableForAllRestrictedLists", MemberTypes.Attribute);
			IsWithoutAllRestrictedLists = RegisterAttributeMeta("IsWithoutAllRestrictedLists", MemberTypes.Attribute);
		}

		public CollectionMeta UserOptionsForRestrictedLists { get; }
		public AttributeMeta IsSuitableForAllRestrictedLists { get; }
		public AttributeMeta IsWithoutAllRestrictedLists { get; }
	}
}
