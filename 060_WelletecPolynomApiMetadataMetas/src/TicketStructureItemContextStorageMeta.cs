/*
 * Registers metadata for the storage of ticket structure item contexts. Three interface metas
 * supplied by the caller are registered first, then four attributes, one collection and one
 * operation, each held in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TicketStructureItemContextStorageMeta : ApiObjectMeta
{
    public TicketStructureItemContextStorageMeta(
        ObjectType objectType,
        IntfAccountableSecurityElementsContainerOwnerMeta intfAccountableSecurityElementsContainerOwnerMeta,
        IntfConceptAppointerMeta intfConceptAppointerMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType)
    {
        this.RegisterInterface(intfAccountableSecurityElementsContainerOwnerMeta);
        this.RegisterInterface(intfConceptAppointerMeta);
        this.RegisterInterface(intfAbleToHaveIdMeta);
        // These attributes are registered without a MemberTypes argument, unlike the tagged
        // attributes in TicketMeta, so they take the shorter overload's own handling.
        StructureItem = this.RegisterAttributeMeta(nameof(StructureItem));
        InheritedFrom = this.RegisterAttributeMeta(nameof(InheritedFrom));
        IsRoot = this.RegisterAttributeMeta(nameof(IsRoot));
        IsOverriden = this.RegisterAttributeMeta(nameof(IsOverriden));
        ApprovementStages = this.RegisterCollectionMeta(nameof(ApprovementStages));
        CanEditBusinessProcess = this.RegisterAttributeMeta(nameof(CanEditBusinessProcess));
        // The only operation here passes OperationOptions.None explicitly.
        CreateApprovementStageByName = this.RegisterOperationMeta(nameof(CreateApprovementStageByName), OperationOptions.None);
    }

    public AttributeMeta StructureItem { get; }

    public AttributeMeta InheritedFrom { get; }

    public AttributeMeta IsRoot { get; }

    public AttributeMeta IsOverriden { get; }

    public CollectionMeta ApprovementStages { get; }

    public AttributeMeta CanEditBusinessProcess { get; }

    public OperationMeta CreateApprovementStageByName { get; }
}
