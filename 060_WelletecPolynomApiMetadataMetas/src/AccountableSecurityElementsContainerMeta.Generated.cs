/*
 * Builds the member metadata for one API object type: the constructor passes each member name, and
 * for attributes a member kind, to the ApiObjectMeta registration helpers and stores each returned
 * descriptor in a get-only property. The properties have no setters, so the descriptors are fixed
 * once the constructor returns. Each name string matches the name of the property that holds its
 * descriptor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class AccountableSecurityElementsContainerMeta : ApiObjectMeta
	{
		public AccountableSecurityElementsContainerMeta(ObjectType objectType)
			: base(objectType)
		{
			AccountableSecurityElementsContainerOwner = RegisterAttributeMeta("AccountableSecurityElementsContainerOwner", MemberTypes.Role);
			SecurityElements = RegisterCollectionMeta("SecurityElements");
			IsReadOnly = RegisterAttributeMeta("IsReadOnly", MemberTypes.DerivedAttribute);
			// The add and remove operations are registered with OperationOptions.Unsafe, while
			// their two Can... counterparts below pass no option.
			AddSecurityElementBySecurityElement = RegisterOperationMeta("AddSecurityElementBySecurityElement", OperationOptions.Unsafe);
			RemoveSecurityElementBySecurityElement = RegisterOperationMeta("RemoveSecurityElementBySecurityElement", OperationOptions.Unsafe);
			CanAddSecurityElementBySecurityElement = RegisterOperationMeta("CanAddSecurityElementBySecurityElement");
			CanRemoveSecurityElementBySecurityElement = RegisterOperationMeta("CanRemoveSecurityElementBySecurityElement");
		}

		public AttributeMeta AccountableSecurityElementsContainerOwner { get; }
		public CollectionMeta SecurityElements { get; }
		public AttributeMeta IsReadOnly { get; }
		public OperationMeta AddSecurityElementBySecurityElement { get; }
		public OperationMeta RemoveSecurityElementBySecurityElement { get; }
		public OperationMeta CanAddSecurityElementBySecurityElement { get; }
		public OperationMeta CanRemoveSecurityElementBySecurityElement { get; }
	}
}
