/*
 * Describes the metadata of a string attribute object that carries one Value attribute member and
 * takes the deleteable interface meta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StringAttribute-объект. Строковый атрибут.
///</summary>
public class StringAttributeMeta : ApiObjectMeta
{
    public StringAttributeMeta
    (
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta
    ) : base(objectType)
    {
        RegisterInterface(intfDeleteableApiObjectMeta);

        // Value takes the plain Attribute flag without Undefined.
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
    }

    /// <summary>
    /// Строковое значение атрибута
    /// </summary>
    public AttributeMeta Value { get; }
}
