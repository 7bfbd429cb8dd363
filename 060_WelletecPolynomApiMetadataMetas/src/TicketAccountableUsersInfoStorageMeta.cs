/*
 * Declares the metadata of the ObjectType.TicketStructureItemContextStorage object type. The
 * constructor registers the IntfAccountableSecurityElementsContainerOwnerMeta interface, then two
 * role attributes, three derived attributes, the ApprovementStages collection and the
 * CreateApprovementStage operation. Each returned meta is kept in a read-only property, so callers
 * can refer to those members by object rather than by name.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class TicketAccountableUsersInfoStorageMeta : ApiObjectMeta
    {
        public TicketAccountableUsersInfoStorageMeta(IntfAccountableSecurityElementsContainerOwnerMeta intfAccountableSecurityElementsContainerOwner) : base(ObjectType.TicketStructureItemContextStorage)
        {
            RegisterInterface(intfAccountableSecurityElementsContainerOwner);

            // Each member is registered under its property's own name through nameof, so renaming
            // a property also renames the registered member.
            StructureItem = RegisterAttributeMeta(nameof(StructureItem), MemberTypes.Role);
            InheritedFrom = RegisterAttributeMeta(nameof(InheritedFrom), MemberTypes.Role);
            IsRoot = RegisterAttributeMeta(nameof(IsRoot), MemberTypes.DerivedAttribute);
            IsOverriden = RegisterAttributeMeta(nameof(IsOverriden), MemberTypes.DerivedAttribute);
            CanEditBusinessProcess = RegisterAttributeMeta(nameof(CanEditBusinessProcess), MemberTypes.DerivedAttribute);

            ApprovementStages = RegisterCollectionMeta(nameof(ApprovementStages));

            CreateApprovementStage = RegisterOperationMeta(nameof(CreateApprovementStage), OperationOptions.Unsafe);
        }

        public AttributeMeta StructureItem { get; }

        public AttributeMeta InheritedFrom { get; }

        public AttributeMeta IsRoot { get; }

        public AttributeMeta IsOverriden { get; }

        public AttributeMeta CanEditBusinessProcess { get; }

        public CollectionMeta ApprovementStages { get; }

        public OperationMeta CreateApprovementStage { get; }
    }
}
