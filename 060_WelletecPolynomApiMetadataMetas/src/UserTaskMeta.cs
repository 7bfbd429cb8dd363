using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Пользовательская задача".
/// </summary>
public class UserTaskMeta : BusinessProcessItemMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Пользовательская задача" ("UserTask").
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    /// </summary>
    public UserTaskMeta(ObjectType objectType) : base(objectType)
    {
        // The only member this type adds to BusinessProcessItemMeta.
        BusinessProcessDisplayStoredItems = RegisterCollectionMeta(nameof(BusinessProcessDisplayStoredItems));
    }

    /// <summary>
    /// Элементы подборки бизнес процесса для отображения в задаче.
    /// </summary>
    public CollectionMeta BusinessProcessDisplayStoredItems { get; }
}
