/*
 * Extends SecurityElementMeta for a position. The description, codeable and external id metas go
 * to the base constructor, and the remaining four interface metas are registered here. The
 * constructor then registers a Department role, Users and Roles collections, and six operations.
 * Five of the operations are flagged OperationOptions.Unsafe; only
 * CanMoveToByDestinationDepartment uses None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.Position"/>.
	/// </summary>
	public class PositionMeta : SecurityElementMeta
	{
		public PositionMeta(
			ObjectType objectType,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
			IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
			IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta)
			: base(objectType, intfAbleToHaveDescriptionMeta, intfCodeableApiObjectMeta, intfAbleToHaveExternalIdMeta)
		{
			// None of the four interfaces registered here is also passed to the base. In the
			// catalog and group metadata, by contrast, the id meta is both passed to the base and
			// registered.
			this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);

			this.Department = this.RegisterAttributeMeta("Department", MemberTypes.Role);
			this.Users = this.RegisterCollectionMeta("Users");
			this.Roles = this.RegisterCollectionMeta("Roles");

			// The add and remove operations come in pairs, one pair for users and one for roles,
			// matching the two collections registered above.
			this.AddUserByUser = this.RegisterOperationMeta("AddUserByUser", OperationOptions.Unsafe);
			this.RemoveUserByUser = this.RegisterOperationMeta("RemoveUserByUser", OperationOptions.Unsafe);
			this.AddRoleByRole = this.RegisterOperationMeta("AddRoleByRole", OperationOptions.Unsafe);
			this.RemoveRoleByRole = this.RegisterOperationMeta("RemoveRoleByRole", OperationOptions.Unsafe);
			this.CanMoveToByDestinationDepartment = this.RegisterOperationMeta("CanMoveToByDestinationDepartment", OperationOptions.None);
			this.MoveToByDestinationDepartment = this.RegisterOperationMeta("MoveToByDestinationDepartment", OperationOptions.Unsafe);
		}

		public AttributeMeta Department { get; }
		public CollectionMeta Users { get; }
		public CollectionMeta Roles { get; }

		public OperationMeta AddUserByUser { get; }
		public OperationMeta RemoveUserByUser { get; }
		public OperationMeta AddRoleByRole { get; }
		public OperationMeta RemoveRoleByRole { get; }
		public OperationMeta CanMoveToByDestinationDepartment { get; }
		public OperationMeta MoveToByDestinationDepartment { get; }
	}
}
