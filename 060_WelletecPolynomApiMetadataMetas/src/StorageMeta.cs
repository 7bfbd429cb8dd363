using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// Storage-объект. Хранилище.
///</summary>
public class StorageMeta : ApiObjectMeta
{
    /// <summary>
    /// Only the id interface is registered. Storage has no name, delete or description interface.
    /// </summary>
    public StorageMeta
    (
        ObjectType objectType,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta
    ) : base(objectType)
    {
        RegisterInterface(intfAbleToHaveIdMeta);

        // Version and DateOfCreation are read as plain attributes. Whether they are read-only is
        // not enforced here.
        Version = RegisterAttributeMeta("Version", MemberTypes.Attribute);
        DateOfCreation = RegisterAttributeMeta("DateOfCreation", MemberTypes.Attribute);
        ComponentLibrary = RegisterAttributeMeta("ComponentLibrary", MemberTypes.Attribute);
        ElementFactoryConnectionSettings = RegisterAttributeMeta("ElementFactoryConnectionSettings", MemberTypes.Attribute);
        // Both duplicate-name switches carry the Undefined flag, unlike the other storage
        // settings. The second applies to property definition names, even though both summaries
        // read the same.
        AllowDuplicateNames = RegisterAttributeMeta("AllowDuplicateNames", MemberTypes.Attribute | MemberTypes.Undefined);
        AllowPropertyDefinitionDuplicateNames = RegisterAttributeMeta("AllowPropertyDefinitionDuplicateNames", MemberTypes.Attribute | MemberTypes.Undefined);
        DoAutoCreatePart = RegisterAttributeMeta("DoAutoCreatePart", MemberTypes.Attribute);
        // This setting decides whether stored values are recalculated when a measure unit changes.
        RecalculateDoubleAfterMeasureUnitChanged = RegisterAttributeMeta("RecalculateDoubleAfterMeasureUnitChanged", MemberTypes.Attribute);
        // Server, Port, Database and DbmsType together describe the database connection of the
        // storage.
        Server = RegisterAttributeMeta("Server", MemberTypes.Attribute);
        Port = RegisterAttributeMeta("Port", MemberTypes.Attribute);
        Database = RegisterAttributeMeta("Database", MemberTypes.Attribute);
        DbmsType = RegisterAttributeMeta("DbmsType", MemberTypes.Attribute);
        // AllDataPatches is a collection. CreateDataPatchByNameAndDescriptionAndId adds to the
        // same set of patches.
        AllDataPatches = RegisterCollectionMeta("AllDataPatches");
        // The similar-characters table is held as a single attribute, so one storage has at most
        // one table.
        SimilarCharactersTable = RegisterAttributeMeta("SimilarCharactersTable", MemberTypes.Attribute);

        // This answers by name alone, so it is the check to use when
        // AllowPropertyDefinitionDuplicateNames is off.
        IsPropertyDefinitionWithNameExistsByName = RegisterOperationMeta("IsPropertyDefinitionWithNameExistsByName");
        CreateDataPatchByNameAndDescriptionAndId = RegisterOperationMeta("CreateDataPatchByNameAndDescriptionAndId");
        // Judging by its name, the rights recalculation runs asynchronously, so derived rights
        // attributes may still show old values right after the call.
        RecalculateAllRightsAsync = RegisterOperationMeta("RecalculateAllRightsAsync");
        OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta("OnEventProcessingOverrideByPublisherAndEvent");
    }

    /// <summary>
    /// Версия.
    /// </summary>
    public AttributeMeta Version { get; }

    /// <summary>
    /// Дата создания.
    /// </summary>
    public AttributeMeta DateOfCreation { get; }

    /// <summary>
    /// Библиотека компонентов.
    /// </summary>
    public AttributeMeta ComponentLibrary { get; }

    /// <summary>
    /// Параметры подключения к фабрике объектов.
    /// </summary>
    public AttributeMeta ElementFactoryConnectionSettings { get; }

    /// <summary>
    /// Разрешить дублирование имен.
    /// </summary>
    public AttributeMeta AllowDuplicateNames { get; }

    /// <summary>
    /// Разрешить дублирование имен.
    /// </summary>
    public AttributeMeta AllowPropertyDefinitionDuplicateNames { get; }

    /// <summary>
    /// Автоматически создавать часть.
    /// </summary>
    public AttributeMeta DoAutoCreatePart { get; }

    /// <summary>
    /// Пересчитывать значения типа Длина после смены единиц измерения.
    /// </summary>
    public AttributeMeta RecalculateDoubleAfterMeasureUnitChanged { get; }

    /// <summary>
    /// Сервер.
    /// </summary>
    public AttributeMeta Server { get; }

    /// <summary>
    /// Порт.
    /// </summary>
    public AttributeMeta Port { get; }

    /// <summary>
    /// База данных.
    /// </summary>
    public AttributeMeta Database { get; }

    /// <summary>
    /// Тип СУБД.
    /// </summary>
    public AttributeMeta DbmsType { get; }

    /// <summary>
    /// Все установленные в хранилище патчи данных.
    /// </summary>
    public CollectionMeta AllDataPatches { get; }

    /// <summary>
    /// Таблица соответствий похожих символов.
    /// </summary>
    public AttributeMeta SimilarCharactersTable { get; }

    /// <summary>
    /// Истина, если в хранилище есть определение свойства с указанным именем, ложь - в противном случае.
    /// </summary>
    public OperationMeta IsPropertyDefinitionWithNameExistsByName { get; }

    /// <summary>
    /// Создать DataPatch по заданным имени, описанию и идентификатору.
    /// </summary>
    public OperationMeta CreateDataPatchByNameAndDescriptionAndId { get; }

    /// <summary>
    /// Приказ на перерасчет прав.
    /// </summary>
    public OperationMeta RecalculateAllRightsAsync { get; }

    /// <summary>
    /// Процессинг события с переопределением типа публикатора и события.
    /// </summary>
    public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
}
