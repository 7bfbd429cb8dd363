/*
 * Describes the metadata of a saved set of search conditions: the constructor first attaches three
 * interface metas and then registers its own members, keeping each result in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StoredCondition-объект. Набор условий поиска.
///</summary>
public class StoredConditionMeta : ApiObjectMeta
{
    public StoredConditionMeta
    (
        ObjectType objectType,
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta
    ) : base(objectType)
    {
        RegisterInterface(intfAbleToHaveChangeableNameMeta);
        RegisterInterface(intfAbleToHaveNameMeta);
        RegisterInterface(intfDeleteableApiObjectMeta);

        // UserOptions and OwnerScope are registered as Role, while Condition is the only member
        // here combining Attribute with the Undefined flag.
        UserOptions = RegisterAttributeMeta("UserOptions", MemberTypes.Role);
        Condition = RegisterAttributeMeta("Condition", MemberTypes.Attribute | MemberTypes.Undefined);
        OwnerScope = RegisterAttributeMeta("OwnerScope", MemberTypes.Role);
    }

    /// <summary>
    /// Сохраненные условия поиска созданные пользователями.
    /// </summary>
    public AttributeMeta UserOptions { get; }

    /// <summary>
    /// Условия поиска.
    /// </summary>
    public AttributeMeta Condition { get; }

    /// <summary>
    /// Область структурных элементов определения свойства.
    /// </summary>
    public AttributeMeta OwnerScope { get; }
}
