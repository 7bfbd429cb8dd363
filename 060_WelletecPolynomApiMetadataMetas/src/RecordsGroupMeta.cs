namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "RecordsGroup" - Бизнес-объект, предназначенный для объединения записей в именованную группу. Создается содержимым репозитория по умолчанию.
/// </summary>
public class RecordsGroupMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public RecordsGroupMeta(ObjectType objectType): base(objectType)
    {
        // Collections
        Children = RegisterCollectionMeta("Children");
        // Children and EventRecords are kept as separate collections.
        EventRecords = RegisterCollectionMeta("EventRecords");
    }
    #region Collections
    public CollectionMeta Children { get; }
    public CollectionMeta EventRecords { get; }
    #endregion
}
