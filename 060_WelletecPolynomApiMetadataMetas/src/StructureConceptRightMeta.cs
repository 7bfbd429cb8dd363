using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StructureConceptRight-объект. Права на концепцию.
///</summary>
public class StructureConceptRightMeta : ApiObjectMeta
{
    /// <summary>
    /// The four rights and IsOverridden are derived attributes, computed rather than set directly.
    /// Subject may be undefined. The administrator flag is a plain attribute.
    /// </summary>
    public StructureConceptRightMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // Unlike StructureRightMeta, concept rights have no create/delete pair.
        Read = RegisterAttributeMeta("Read", MemberTypes.DerivedAttribute);
        ReadWrite = RegisterAttributeMeta("ReadWrite", MemberTypes.DerivedAttribute);
        CanChangeRead = RegisterAttributeMeta("CanChangeRead", MemberTypes.DerivedAttribute);
        CanChangeReadWrite = RegisterAttributeMeta("CanChangeReadWrite", MemberTypes.DerivedAttribute);
        IsOverridden = RegisterAttributeMeta("IsOverridden", MemberTypes.DerivedAttribute);
        Subject = RegisterAttributeMeta("Subject", MemberTypes.Attribute | MemberTypes.Undefined);
        IsOverriddenByReferenceAdministratorRight = RegisterAttributeMeta("IsOverriddenByReferenceAdministratorRight", MemberTypes.Attribute);
    }

    /// <summary>
    /// Право на чтение.
    /// </summary>
    public AttributeMeta Read { get; }

    /// <summary>
    /// Право на чтение и запись.
    /// </summary>
    public AttributeMeta ReadWrite { get; }

    /// <summary>
    /// Право на изменение прав на чтение.
    /// </summary>
    public AttributeMeta CanChangeRead { get; }

    /// <summary>
    /// Право на изменение прав на чтение и запись.
    /// </summary>
    public AttributeMeta CanChangeReadWrite { get; }

    /// <summary>
    /// Флаг, указывающий переопределены ли права на концепцию.
    /// </summary>
    public AttributeMeta IsOverridden { get; }

    /// <summary>
    /// Субъект.
    /// </summary>
    public AttributeMeta Subject { get; }

    /// <summary>
    /// Признак, указывающий, что для модификации этого права на концепцию необходим выделенный административный доступ на запись в справочнике прав.
    /// </summary>
    public AttributeMeta IsOverriddenByReferenceAdministratorRight { get; }
}
