using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Сообщение".
/// </summary>
public class ToastMessageMeta:ApiObjectMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Сообщение" ("ToastMessage").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfDeleteableApiObjectMeta">Интерфейс для аннотирования объекта, для которого возможно удаление.</param>
    public ToastMessageMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta) : base(objectType)
    {
        // Deletion support comes from the shared interface description, so this type declares no
        // delete operation of its own.
        RegisterInterface(intfDeleteableApiObjectMeta);
        // These four plain fields carry the Undefined flag alongside Attribute, unlike Owner and
        // Publisher, which are registered as roles that point to other objects.
        Subject = RegisterAttributeMeta(nameof(Subject), MemberTypes.Attribute | MemberTypes.Undefined);
        Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Attribute | MemberTypes.Undefined);
        DateOfCreation = RegisterAttributeMeta(nameof(DateOfCreation), MemberTypes.Attribute | MemberTypes.Undefined);
        IsPinned = RegisterAttributeMeta(nameof(IsPinned), MemberTypes.Attribute | MemberTypes.Undefined);
        // Owner and Publisher are registered as roles, so they refer to other objects rather than
        // holding values.
        Owner = RegisterAttributeMeta(nameof(Owner), MemberTypes.Role);
        Publisher = RegisterAttributeMeta(nameof(Publisher), MemberTypes.Role);
    }

    /// <summary>
    /// Тема.
    /// </summary>
    public AttributeMeta Subject { get; }
    /// <summary>
    /// Текст сообщения.
    /// </summary>
    public AttributeMeta Body { get; }
    /// <summary>
    /// Дата создания.
    /// </summary>
    public AttributeMeta DateOfCreation { get; }
    /// <summary>
    /// Признак того, что сообщение закреплено.
    /// </summary>
    public AttributeMeta IsPinned { get; }
    /// <summary>
    /// Владелец ("Получатель").
    /// </summary>
    public AttributeMeta Owner { get; }
    /// <summary>
    /// Отправитель ("Издатель").
    /// </summary>
    public AttributeMeta Publisher { get; }
}
