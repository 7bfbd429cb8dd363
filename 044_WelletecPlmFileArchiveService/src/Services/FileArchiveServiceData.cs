using System.Text.Json.Serialization;

using Welletec.Plm.FileArchiveService.Models;

namespace Welletec.Plm.FileArchiveService.Services;

///<summary>Данные состояния сервиса архивов файлов</summary>
public class FileArchiveServiceData
{
    ///<summary>Версия формата данных сервиса</summary>
    [JsonPropertyName("serviceVersion")]
    public int Version { get; init; }

    ///<summary>Словарь параметров файловых архивов, зарегистрированных в сервисе</summary>
    [JsonPropertyName("fileArchives")]
    public Dictionary<Guid, FileArchiveProperties> FileArchives { get; init; }

    ///<summary>Создает экземпляр данных состояния сервиса</summary>
    public FileArchiveServiceData()
    {
        // Deserialization runs this constructor first, so a file without serviceVersion reads as
        // version 1 and a missing fileArchives becomes an empty dictionary.
        Version = 1;
        FileArchives = new Dictionary<Guid, FileArchiveProperties>();
    }
}

///<summary>Метаданные файлового архива</summary>
///<param name="Id">Идентификатор файлового архива</param>
///<param name="Database">Название базы данных, для которой создан файловый архив</param>
///<param name="Version">Версия формата данных файлового архива</param>
public record FileArchiveMetadata([property: JsonPropertyName("id")] Guid Id, [property: JsonPropertyName("database")] string Database, [property: JsonPropertyName("version")] int Version);

///<summary>Параметры файлового архива</summary>
///<param name="Name">Отображаемое имя файлового архива</param>
///<param name="Database">Название базы данных, для которой создан файловый архив</param>
public record FileArchiveProperties([property: JsonPropertyName("name")] string Name, [property: JsonPropertyName("database")] string Database);
