/*
 * Holds the largest member set of these metas: six collections, one Role attribute and twenty
 * operations for a property owner, all registered in the constructor and stored in get-only
 * properties. Six operations are flagged OperationOptions.Unsafe: realizing and derealizing a
 * contract, creating several own properties at once, deleting an own property, adding a dynamic
 * property, and Evaluate. The other fourteen use None. Names come from nameof, so each registered
 * string equals its property name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfPropertyOwnerMeta : InterfaceMeta {
    /// <summary>
    /// A new member needs both a property below and a call here, because the properties are
    /// get-only and assigning them anywhere else does not compile.
    /// </summary>
    public IntfPropertyOwnerMeta() {
        RealizedContracts = RegisterCollectionMeta(nameof(RealizedContracts));
        AllContracts = RegisterCollectionMeta(nameof(AllContracts));
        InheritedConcepts = RegisterCollectionMeta(nameof(InheritedConcepts));
        AutoAppointedConcepts = RegisterCollectionMeta(nameof(AutoAppointedConcepts));
        Properties = RegisterCollectionMeta(nameof(Properties));
        Scopes = RegisterCollectionMeta(nameof(Scopes));
        // TileImage is the only non-collection member registered here, and it uses
        // MemberTypes.Role rather than Attribute.
        TileImage = RegisterAttributeMeta(nameof(TileImage), MemberTypes.Role);
        // RealizeContractByContract and DerealizeContractByContract are Unsafe, while their
        // CanRealize and CanDerealize counterparts, registered next, use None. Each action and its
        // check therefore carry different flags.
        RealizeContractByContract = RegisterOperationMeta(nameof(RealizeContractByContract), OperationOptions.Unsafe);
        DerealizeContractByContract = RegisterOperationMeta(nameof(DerealizeContractByContract), OperationOptions.Unsafe);
        CanRealizeContractByContract = RegisterOperationMeta(nameof(CanRealizeContractByContract), OperationOptions.None);
        CanDerealizeContractByContract = RegisterOperationMeta(nameof(CanDerealizeContractByContract), OperationOptions.None);
        RealizesByContract = RegisterOperationMeta(nameof(RealizesByContract), OperationOptions.None);
        GetPropertiesByOptions = RegisterOperationMeta(nameof(GetPropertiesByOptions), OperationOptions.None);
        GetPropertiesByContextGroupAndOptions = RegisterOperationMeta(nameof(GetPropertiesByContextGroupAndOptions), OperationOptions.None);
        GetPropertiesOnlyFromContextGroupByContextGroupAndOptions = RegisterOperationMeta(nameof(GetPropertiesOnlyFromContextGroupByContextGroupAndOptions), OperationOptions.None);
        // Creating one own property uses None, but creating several from a set of definitions is
        // registered Unsafe, so the single and batch variants do not share a flag.
        CreateOwnPropertyByPropertyDefinition = RegisterOperationMeta(nameof(CreateOwnPropertyByPropertyDefinition), OperationOptions.None);
        CreateOwnPropertiesByPropertyDefinitions = RegisterOperationMeta(nameof(CreateOwnPropertiesByPropertyDefinitions), OperationOptions.Unsafe);
        DeleteOwnPropertyByPropertyDefinition = RegisterOperationMeta(nameof(DeleteOwnPropertyByPropertyDefinition), OperationOptions.Unsafe);
        AddDynamicPropertyByContractPropertySource = RegisterOperationMeta(nameof(AddDynamicPropertyByContractPropertySource), OperationOptions.Unsafe);
        AssignPropertyValueByDefinitionAndContractAndData = RegisterOperationMeta(nameof(AssignPropertyValueByDefinitionAndContractAndData), OperationOptions.None);
        GetPropertyValueByPropDefCode = RegisterOperationMeta(nameof(GetPropertyValueByPropDefCode), OperationOptions.None);
        // Both GetProperty operations end in IgnoreEvents, and each is a separate registration
        // with its own OperationMeta.
        GetPropertyByPropDefCodeAndContractAndIgnoreEvents = RegisterOperationMeta(nameof(GetPropertyByPropDefCodeAndContractAndIgnoreEvents), OperationOptions.None);
        GetPropertyByPropertyQualifierAndIgnoreEvents = RegisterOperationMeta(nameof(GetPropertyByPropertyQualifierAndIgnoreEvents), OperationOptions.None);
        GetContractRealizationByContract = RegisterOperationMeta(nameof(GetContractRealizationByContract), OperationOptions.None);
        GetProtection = RegisterOperationMeta(nameof(GetProtection), OperationOptions.None);
        // Evaluate is registered Unsafe, unlike every Get or Can operation in this constructor.
        Evaluate = RegisterOperationMeta(nameof(Evaluate), OperationOptions.Unsafe);
        // The uniqueness test is registered with None, as are CanRealize, CanDerealize and
        // RealizesByContract.
        IsValueValidByUniquenessByDefinitionAndContractAndValueData = RegisterOperationMeta(nameof(IsValueValidByUniquenessByDefinitionAndContractAndValueData), OperationOptions.None);
    }

    public CollectionMeta RealizedContracts { get; }

    public CollectionMeta AllContracts { get; }

    public CollectionMeta InheritedConcepts { get; }

    public CollectionMeta AutoAppointedConcepts { get; }

    public CollectionMeta Properties { get; }

    public CollectionMeta Scopes { get; }

    public AttributeMeta TileImage { get; }

    public OperationMeta RealizeContractByContract { get; }

    public OperationMeta DerealizeContractByContract { get; }

    public OperationMeta CanRealizeContractByContract { get; }

    public OperationMeta CanDerealizeContractByContract { get; }

    public OperationMeta RealizesByContract { get; }

    public OperationMeta GetPropertiesByOptions { get; }

    public OperationMeta GetPropertiesByContextGroupAndOptions { get; }

    public OperationMeta GetPropertiesOnlyFromContextGroupByContextGroupAndOptions { get; }

    public OperationMeta CreateOwnPropertyByPropertyDefinition { get; }

    public OperationMeta CreateOwnPropertiesByPropertyDefinitions { get; }

    public OperationMeta DeleteOwnPropertyByPropertyDefinition { get; }

    public OperationMeta AddDynamicPropertyByContractPropertySource { get; }

    public OperationMeta AssignPropertyValueByDefinitionAndContractAndData { get; }

    public OperationMeta GetPropertyValueByPropDefCode { get; }

    public OperationMeta GetPropertyByPropDefCodeAndContractAndIgnoreEvents { get; }

    public OperationMeta GetPropertyByPropertyQualifierAndIgnoreEvents { get; }

    public OperationMeta GetContractRealizationByContract { get; }

    public OperationMeta GetProtection { get; }

    public OperationMeta Evaluate { get; }

    public OperationMeta IsValueValidByUniquenessByDefinitionAndContractAndValueData { get; }
}
