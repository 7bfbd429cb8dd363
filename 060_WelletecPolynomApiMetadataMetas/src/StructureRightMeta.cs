using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StructureRight-объект. Права на чтение, запись и удаление для структурного элемента
///</summary>
public class StructureRightMeta : ApiObjectMeta
{
    /// <summary>
    /// This is the same shape as StructureConceptRightMeta plus the create/delete right and its
    /// change flag. Subject is registered first here, but last there.
    /// </summary>
    public StructureRightMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        Subject = RegisterAttributeMeta("Subject", MemberTypes.Attribute | MemberTypes.Undefined);
        // All rights and change flags are derived attributes. Only Subject and the administrator
        // flag are plain attributes.
        Read = RegisterAttributeMeta("Read", MemberTypes.DerivedAttribute);
        ReadWrite = RegisterAttributeMeta("ReadWrite", MemberTypes.DerivedAttribute);
        CreatingDeleting = RegisterAttributeMeta("CreatingDeleting", MemberTypes.DerivedAttribute);
        CanChangeRead = RegisterAttributeMeta("CanChangeRead", MemberTypes.DerivedAttribute);
        CanChangeReadWrite = RegisterAttributeMeta("CanChangeReadWrite", MemberTypes.DerivedAttribute);
        CanChangeCreatingDeleting = RegisterAttributeMeta("CanChangeCreatingDeleting", MemberTypes.DerivedAttribute);
        IsOverriddenByReferenceAdministratorRight = RegisterAttributeMeta("IsOverriddenByReferenceAdministratorRight", MemberTypes.Attribute);
    }

    /// <summary>
    /// Субъект.
    /// </summary>
    public AttributeMeta Subject { get; }

    /// <summary>
    /// Право на чтение.
    /// </summary>
    public AttributeMeta Read { get; }

    /// <summary>
    /// Право на чтение и запись.
    /// </summary>
    public AttributeMeta ReadWrite { get; }

    /// <summary>
    /// Право на создание и удаление.
    /// </summary>
    public AttributeMeta CreatingDeleting { get; }

    /// <summary>
    /// Право на изменение прав на чтение.
    /// </summary>
    public AttributeMeta CanChangeRead { get; }

    /// <summary>
    /// Право на изменение прав на чтение и запись.
    /// </summary>
    public AttributeMeta CanChangeReadWrite { get; }

    /// <summary>
    /// Право на изменение прав на создание и удаление.
    /// </summary>
    public AttributeMeta CanChangeCreatingDeleting { get; }

    /// <summary>
    /// Признак, указывающий, что для модификации этого права на структуру необходим выделенный административный доступ на запись в справочнике прав.
    /// </summary>
    public AttributeMeta IsOverriddenByReferenceAdministratorRight { get; }
}
