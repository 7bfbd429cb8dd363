/*
 * Describes a department object type on top of SecurityElementMeta. Interface metas are split
 * between the base constructor and this one. The class then registers two plain attributes, a
 * SuperDepartment role, Positions and SubDepartments collections, and four operations.
 * MoveToByDestinationDepartmentOwner is paired with a CanMoveTo operation that takes the same
 * argument by name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DepartmentMeta : SecurityElementMeta
    {
        /// <summary>
        /// Of the eight interface metas received, description, codeable and external-id go to the
        /// base constructor, and the other five are registered in the body. Each one appears in
        /// exactly one of the two places, so a new interface belongs in one place only.
        /// </summary>
        public DepartmentMeta(ObjectType objectType, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfDepartmentOwnerMeta intfDepartmentOwnerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta) : base(objectType, intfAbleToHaveDescriptionMeta, intfCodeableApiObjectMeta, intfAbleToHaveExternalIdMeta)
        {
            RegisterInterface(intfAbleToHaveChangeableNameMeta);
            RegisterInterface(intfAbleToHaveNameMeta);
            RegisterInterface(intfDeleteableApiObjectMeta);
            RegisterInterface(intfDepartmentOwnerMeta);
            RegisterInterface(intfAbleToHaveIdMeta);
            Phone = RegisterAttributeMeta(nameof(Phone), MemberTypes.Attribute);
            Web = RegisterAttributeMeta(nameof(Web), MemberTypes.Attribute);
            // SuperDepartment is the only Role in this class; Phone and Web are plain attributes.
            SuperDepartment = RegisterAttributeMeta(nameof(SuperDepartment), MemberTypes.Role);
            Positions = RegisterCollectionMeta(nameof(Positions));
            SubDepartments = RegisterCollectionMeta(nameof(SubDepartments));
            CreateSubDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndId = RegisterOperationMeta(nameof(CreateSubDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndId), OperationOptions.None);
            CanMoveToByDestinationDepartmentOwner = RegisterOperationMeta(nameof(CanMoveToByDestinationDepartmentOwner), OperationOptions.None);
            // The move is registered with OperationOptions.Unsafe, while its CanMoveTo check and
            // both Create operations use None.
            MoveToByDestinationDepartmentOwner = RegisterOperationMeta(nameof(MoveToByDestinationDepartmentOwner), OperationOptions.Unsafe);
            CreatePositionByNameAndId = RegisterOperationMeta(nameof(CreatePositionByNameAndId), OperationOptions.None);
        }

        public AttributeMeta Phone { get; }
        public AttributeMeta Web { get; }
        public AttributeMeta SuperDepartment { get; }

        public CollectionMeta Positions { get; }
        public CollectionMeta SubDepartments { get; }
        public OperationMeta CreateSubDepartmentByNameAndCodeAndDescriptionAndPhoneAndWebAndId { get; }
        public OperationMeta CanMoveToByDestinationDepartmentOwner { get; }
        public OperationMeta MoveToByDestinationDepartmentOwner { get; }
        public OperationMeta CreatePositionByNameAndId { get; }
    }
}
