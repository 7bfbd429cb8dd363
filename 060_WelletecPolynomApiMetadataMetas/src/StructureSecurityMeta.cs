using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StructureSecurity-объект. Права на чтение, запись и удаление для структурного элемента
///</summary>
public class StructureSecurityMeta : ApiObjectMeta
{
    /// <summary>
    /// Rights holds the per-subject structure rights. SecurityConcepts holds the per-concept
    /// overrides, which are added and removed by the two operations below.
    /// </summary>
    public StructureSecurityMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        StructureItem = RegisterAttributeMeta("StructureItem", MemberTypes.Role);
        Rights = RegisterCollectionMeta("Rights");
        SecurityConcepts = RegisterCollectionMeta("SecurityConcepts");
        // Both current-user flags are derived, so they depend on the rights of whoever is calling.
        CurrentUserCanEditSecuritySettings = RegisterAttributeMeta("CurrentUserCanEditSecuritySettings", MemberTypes.DerivedAttribute);
        CurrentUserCanCreateAndDeleteChildItems = RegisterAttributeMeta("CurrentUserCanCreateAndDeleteChildItems", MemberTypes.DerivedAttribute);

        // Adding and removing are both keyed by the concept, so each concept has at most one
        // override entry.
        AddSecurityForByConcept = RegisterOperationMeta("AddSecurityForByConcept");
        RemoveSecurityForByConcept = RegisterOperationMeta("RemoveSecurityForByConcept");
    }

    /// <summary>
    /// Структурный элемент.
    /// </summary>
    public AttributeMeta StructureItem { get; }

    /// <summary>
    /// Права.
    /// </summary>
    public CollectionMeta Rights { get; }

    /// <summary>
    /// Секьюрити на концепции.
    /// </summary>
    public CollectionMeta SecurityConcepts { get; }

    /// <summary>
    /// Текущий пользователь может редактировать настройки срута.
    /// </summary>
    public AttributeMeta CurrentUserCanEditSecuritySettings { get; }

    /// <summary>
    /// Текущий пользователь может удаление дочерних элементов.
    /// </summary>
    public AttributeMeta CurrentUserCanCreateAndDeleteChildItems { get; }

    /// <summary>
    /// Переопределить список прав на концепцию.
    /// </summary>
    public OperationMeta AddSecurityForByConcept { get; }

    /// <summary>
    /// Удалить секьюрити для концепции.
    /// </summary>
    public OperationMeta RemoveSecurityForByConcept { get; }
}
