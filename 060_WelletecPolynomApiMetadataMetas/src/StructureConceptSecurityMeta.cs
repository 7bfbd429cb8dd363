using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StructureConceptSecurity-объект. Секьюрити для концепции.
///</summary>
public class StructureConceptSecurityMeta : ApiObjectMeta
{
    /// <summary>
    /// This links a concept to the structure security through roles, and holds its own per-subject
    /// rights collection.
    /// </summary>
    public StructureConceptSecurityMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        Rights = RegisterCollectionMeta("Rights");
        Concept = RegisterAttributeMeta("Concept", MemberTypes.Role);
        StructureSecurity = RegisterAttributeMeta("StructureSecurity", MemberTypes.Role);
    }

    /// <summary>
    /// Права.
    /// </summary>
    public CollectionMeta Rights { get; }

    /// <summary>
    /// Концепция.
    /// </summary>
    public AttributeMeta Concept { get; }

    /// <summary>
    /// Права на чтение, запись и удаление для структурного элемента.
    /// </summary>
    public AttributeMeta StructureSecurity { get; }
}
