using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata for concept appointment. The parameterless constructor registers five
/// collections, two attributes and five operations by string name, and keeps each handle in a
/// get-only property. GroupMeta receives an instance and forwards it to its MultiGroupMeta base
/// rather than registering it itself.
/// </summary>
public class IntfConceptAppointerMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfConceptAppointerMeta()
    {
        // The four concept collections and SubAppointers all come from RegisterCollectionMeta and
        // differ only by name.
        AppointedConcepts = RegisterCollectionMeta("AppointedConcepts");
        AllAppointedConcepts = RegisterCollectionMeta("AllAppointedConcepts");
        EffectiveAppointedConcepts = RegisterCollectionMeta("EffectiveAppointedConcepts");
        Concepts = RegisterCollectionMeta("Concepts");
        // SuperAppointer is a single Role link, while SubAppointers is a collection;
        // IsReverseOrder is a plain attribute.
        SuperAppointer = RegisterAttributeMeta("SuperAppointer", MemberTypes.Role);
        SubAppointers = RegisterCollectionMeta("SubAppointers");
        IsReverseOrder = RegisterAttributeMeta("IsReverseOrder", MemberTypes.Attribute);
        // The three Add and Remove operations are registered Unsafe; the two Get operations use
        // None.
        AddAppointedConceptByConcept = RegisterOperationMeta("AddAppointedConceptByConcept", OperationOptions.Unsafe);
        RemoveAppointedConceptByConcept = RegisterOperationMeta("RemoveAppointedConceptByConcept", OperationOptions.Unsafe);
        RemoveConceptAndItsOwnRealizationsByConcept = RegisterOperationMeta("RemoveConceptAndItsOwnRealizationsByConcept", OperationOptions.Unsafe);
        GetAppointedConceptByConcept = RegisterOperationMeta("GetAppointedConceptByConcept", OperationOptions.None);
        GetOverlappedAppointedConceptByAppointedConcept = RegisterOperationMeta("GetOverlappedAppointedConceptByAppointedConcept", OperationOptions.None);
    }

    public CollectionMeta AppointedConcepts { get; }

    public CollectionMeta AllAppointedConcepts { get; }

    public CollectionMeta EffectiveAppointedConcepts { get; }

    public CollectionMeta Concepts { get; }

    public AttributeMeta SuperAppointer { get; }

    public CollectionMeta SubAppointers { get; }

    public AttributeMeta IsReverseOrder { get; }

    public OperationMeta AddAppointedConceptByConcept { get; }

    public OperationMeta RemoveAppointedConceptByConcept { get; }

    public OperationMeta RemoveConceptAndItsOwnRealizationsByConcept { get; }

    public OperationMeta GetAppointedConceptByConcept { get; }

    public OperationMeta GetOverlappedAppointedConceptByAppointedConcept { get; }
}
