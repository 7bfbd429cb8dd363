/*
 * Describes the members of one interface as metadata objects: two collections and ten operations,
 * each registered in the constructor through the InterfaceMeta base methods and kept in a get-only
 * property of the same name. The name given to each registration comes from nameof on the property
 * itself, so a rename changes both together. Only the delete operation is registered with
 * OperationOptions.Unsafe, and every other operation uses OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfContractMeta : InterfaceMeta {
    /// <summary>
    /// The properties are get-only auto-properties, so this constructor is the only place they can
    /// be assigned. Adding a member therefore needs both a property below and a registration call
    /// here.
    /// </summary>
    public IntfContractMeta() {
        AllPropertySources = RegisterCollectionMeta(nameof(AllPropertySources));
        ContractPropertySources = RegisterCollectionMeta(nameof(ContractPropertySources));
        CanCreatePropertySourceByDefinition = RegisterOperationMeta(nameof(CanCreatePropertySourceByDefinition), OperationOptions.None);
        // The long name is split over lines but is still passed whole through nameof, so the
        // registered string equals the property name exactly.
        CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource = RegisterOperationMeta(
            nameof(CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource), OperationOptions.None
        );
        CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd = RegisterOperationMeta(nameof(CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd), OperationOptions.None);
        CreatePropertySourceByDefinitionAndIdAndStorageType = RegisterOperationMeta(nameof(CreatePropertySourceByDefinitionAndIdAndStorageType), OperationOptions.None);
        CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType = RegisterOperationMeta(
            nameof(CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType), OperationOptions.None
        );
        CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType = RegisterOperationMeta(
            nameof(CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType), OperationOptions.None
        );
        // Deleting is the single operation of this interface flagged OperationOptions.Unsafe; all
        // of the CanCreate and Create operations above use None.
        DeletePropertySourceByPropertySource = RegisterOperationMeta(nameof(DeletePropertySourceByPropertySource), OperationOptions.Unsafe);
        GetPropertySourceByPropDefCode = RegisterOperationMeta(nameof(GetPropertySourceByPropDefCode), OperationOptions.None);
        GetContractRealizationByPropertyOwner = RegisterOperationMeta(nameof(GetContractRealizationByPropertyOwner), OperationOptions.None);
        GetContractPropertySourceByPropertySource = RegisterOperationMeta(nameof(GetContractPropertySourceByPropertySource), OperationOptions.None);
    }

    /// <summary>
    /// AllPropertySources and ContractPropertySources come from two separate registrations, so each
    /// has its own CollectionMeta.
    /// </summary>
    public CollectionMeta AllPropertySources { get; }

    public CollectionMeta ContractPropertySources { get; }

    public OperationMeta CanCreatePropertySourceByDefinition { get; }

    public OperationMeta CanCreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySource { get; }

    public OperationMeta CanCreatePropertySourceByDefinitionAndLinkDefinitionEnd { get; }

    public OperationMeta CreatePropertySourceByDefinitionAndIdAndStorageType { get; }

    public OperationMeta CreatePropertySourceByDefinitionAndLinkDefinitionEndAndIdAndStorageType { get; }

    public OperationMeta CreatePropertySourceByLinkDefinitionEndAndLinkedConceptPropertySourceAndIdAndStorageType { get; }

    public OperationMeta DeletePropertySourceByPropertySource { get; }

    public OperationMeta GetPropertySourceByPropDefCode { get; }

    public OperationMeta GetContractRealizationByPropertyOwner { get; }

    public OperationMeta GetContractPropertySourceByPropertySource { get; }
}
