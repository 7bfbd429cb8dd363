using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Блок значений опций уведомлений пользователя".
/// </summary>
public class UserNotificationOptionsMeta : ApiObjectMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Блок значений опций уведомлений пользователя" ("UserNotificationOptions").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    public UserNotificationOptionsMeta(ObjectType objectType) : base(objectType)
    {
        // The only member of this type; it holds the notification types of one user.
        NotificationTypes = RegisterAttributeMeta(nameof(NotificationTypes));
    }

    /// <summary>
    /// Типы уведомлений.
    /// </summary>
    public AttributeMeta NotificationTypes { get; }
}
