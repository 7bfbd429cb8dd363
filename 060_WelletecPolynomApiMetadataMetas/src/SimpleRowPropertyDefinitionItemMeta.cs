/*
 * Describes the metadata of one possible value item of a property definition: it builds on
 * RowPropertyDefinitionItemMeta and adds a single Value attribute member.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SimpleRowPropertyDefinitionItem-объект. Возможное значение свойства.
///</summary>
public class SimpleRowPropertyDefinitionItemMeta : RowPropertyDefinitionItemMeta
{
    public SimpleRowPropertyDefinitionItemMeta
    (
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta
    ) : base(objectType, intfDeleteableApiObjectMeta, intfAbleToHaveIdMeta)
    {
        // Value takes the plain Attribute flag without Undefined, unlike the Value members of the
        // property value metas.
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
    }

    /// <summary>
    /// Значение варианта
    /// </summary>
    public AttributeMeta Value { get; }
}
