/*
 * Builds member metadata for one object type: four caller-supplied interface descriptors are
 * registered first, then the type's single attribute of its own, a derived IsReadOnly.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class ApprovementStageMeta : ApiObjectMeta
	{
		public ApprovementStageMeta(ObjectType objectType, IntfAccountableSecurityElementsContainerOwnerMeta intfAccountableSecurityElementsContainerOwnerMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta)
			: base(objectType)
		{
			// The interface descriptors arrive as constructor arguments rather than being built
			// here, and each is registered under its own interface type.
			RegisterInterface<IntfAccountableSecurityElementsContainerOwnerMeta>(intfAccountableSecurityElementsContainerOwnerMeta);
			RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);

			IsReadOnly = RegisterAttributeMeta("IsReadOnly", MemberTypes.DerivedAttribute);
		}

		public AttributeMeta IsReadOnly { get; }
	}
}
