using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// SimilarCharactersTable-объект.
/// </summary>
public class SimilarCharactersTableMeta : ApiObjectMeta
{
    public SimilarCharactersTableMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        // The table owns its records through this collection and is switched on or off as a whole
        // by UseTable.
        SimilarCharactersItems = RegisterCollectionMeta("SimilarCharactersItems");
        UseTable = RegisterAttributeMeta("UseTable", MemberTypes.Attribute);
        AddSimilarCharactersBySourceAndSimilar = RegisterOperationMeta("AddSimilarCharactersBySourceAndSimilar");
        // Deletion is keyed by the source symbol alone, unlike addition, which takes both symbols.
        // Deleting a source therefore drops its mapping however the similar symbol was set.
        DeleteSimilarCharactersBySource = RegisterOperationMeta("DeleteSimilarCharactersBySource");
    }

    /// <summary>
    /// Все возможные соответствия символов в таблице.
    /// </summary>
    public CollectionMeta SimilarCharactersItems { get; }

    /// <summary>
    /// Признак использования таблицы.
    /// </summary>
    public AttributeMeta UseTable { get; }

    /// <summary>
    /// Добавить соответствие между двумя символами.
    /// </summary>
    public OperationMeta AddSimilarCharactersBySourceAndSimilar { get; }

    /// <summary>
    /// Удалить связь между символами.
    /// </summary>
    public OperationMeta DeleteSimilarCharactersBySource { get; }
}
