/*
 * Builds member metadata for a displayed process item: a caller-supplied deletable interface
 * descriptor is registered first, then one role, six derived attributes and one collection, each
 * stored in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BusinessProcessDisplayItemMeta : ApiObjectMeta
	{
		public BusinessProcessDisplayItemMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta)
			: base(objectType)
		{
			RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);

			CurrentAccountableUser = RegisterAttributeMeta("CurrentAccountableUser", MemberTypes.Role);
			// Every attribute registered after CurrentAccountableUser is a DerivedAttribute,
			// including the CanSetCurrentAccountableUser and CanDelete flags.
			CanSetCurrentAccountableUser = RegisterAttributeMeta("CanSetCurrentAccountableUser", MemberTypes.DerivedAttribute);
			NatureOfWork = RegisterAttributeMeta("NatureOfWork", MemberTypes.DerivedAttribute);
			TaskName = RegisterAttributeMeta("TaskName", MemberTypes.DerivedAttribute);
			IsCompleted = RegisterAttributeMeta("IsCompleted", MemberTypes.DerivedAttribute);
			DateOfCompletion = RegisterAttributeMeta("DateOfCompletion", MemberTypes.DerivedAttribute);
			CanDelete = RegisterAttributeMeta("CanDelete", MemberTypes.DerivedAttribute);
			// AvailableAccountableUsers matches the CurrentAccountableUser role by name only;
			// nothing in this class links the two descriptors.
			AvailableAccountableUsers = RegisterCollectionMeta("AvailableAccountableUsers");
		}

		public AttributeMeta CurrentAccountableUser { get; }
		public AttributeMeta CanSetCurrentAccountableUser { get; }
		public AttributeMeta NatureOfWork { get; }
		public AttributeMeta TaskName { get; }
		public AttributeMeta IsCompleted { get; }
		public AttributeMeta DateOfCompletion { get; }
		public AttributeMeta CanDelete { get; }
		public CollectionMeta AvailableAccountableUsers { get; }
	}
}
