using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Группа записей журнала транзакций".
/// </summary>
public class TransactionRecordsGroupMeta : TimedRecordsGroupMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Группа записей журнала транзакций" ("TransactionRecordsGroup").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// <param name="intfDeleteableApiObjectMeta">Интерфейс для аннотирования объекта, для которого возможно удаление.</param>
    public TransactionRecordsGroupMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta) : base(objectType)
    {
        // The interface is registered before the members, ahead of the attributes this type adds
        // to what TimedRecordsGroupMeta already defines.
        RegisterInterface(intfDeleteableApiObjectMeta);
        // The collection holds further groups of the same kind, so groups can nest.
        TransactionRecordsGroups = RegisterCollectionMeta(nameof(TransactionRecordsGroups));
        Name = RegisterAttributeMeta(nameof(Name));
        TransactionResult = RegisterAttributeMeta(nameof(TransactionResult));
        // User is the only role here; the other attributes use the default member kind.
        User = RegisterAttributeMeta(nameof(User), MemberTypes.Role);
        Result = RegisterAttributeMeta(nameof(Result));
    }

    /// <summary>
    /// Группы транзакций.
    /// </summary>
    public CollectionMeta TransactionRecordsGroups { get; }
    /// <summary>
    /// Имя.
    /// </summary>
    public AttributeMeta Name { get; }
    /// <summary>
    /// Результат транзакции.
    /// </summary>
    public AttributeMeta TransactionResult { get; }
    /// <summary>
    /// Пользователь.
    /// </summary>
    public AttributeMeta User { get; }
    /// <summary>
    /// Результат.
    /// </summary>
    public AttributeMeta Result { get; }
}
