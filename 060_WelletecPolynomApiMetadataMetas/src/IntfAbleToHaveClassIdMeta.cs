using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Interface metadata for a ClassId attribute plus two operations, all registered by name in the
/// parameterless constructor.
/// </summary>
public class IntfAbleToHaveClassIdMeta : InterfaceMeta, IInterfaceMeta
{
    public IntfAbleToHaveClassIdMeta()
    {
        ClassId = RegisterAttributeMeta("ClassId", MemberTypes.Attribute);
        // Only RecalculateUniqueIdForInheritors is marked Unsafe; GetEffectiveClassId uses None.
        RecalculateUniqueIdForInheritors = RegisterOperationMeta("RecalculateUniqueIdForInheritors", OperationOptions.Unsafe);
        GetEffectiveClassId = RegisterOperationMeta("GetEffectiveClassId", OperationOptions.None);
    }

    public AttributeMeta ClassId { get; }

    public OperationMeta RecalculateUniqueIdForInheritors { get; }

    public OperationMeta GetEffectiveClassId { get; }
}
