using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Extensions;
using Welletec.Plm.FileArchiveService.Logging;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Files;
using Microsoft.Extensions.Options;

namespace Welletec.Plm.FileArchiveService.Services;

///<summary>Хранилище файловых архивов на диске</summary>
public class FileArchiveDiskStorageService : IFileArchiveStorageService
{
    ///<summary>Версия формата файлового архива</summary>
    private const int FileArchiveVersion = 1;
    ///<summary>Имя директории для хранения загружаемых файлов</summary>
    private const string UploadsCatalogName = "uploads";
    ///<summary>Имя файла с метаданными загрузки</summary>
    private const string UploadMetadataFileName = "metadata.json";
    ///<summary>Имя файла с содержимым загрузки</summary>
    private const string UploadContentFileName = "content.bin";
    ///<summary>Имя директории с файлами</summary>
    internal const string FilesCatalogName = "files";
    ///<summary>Имя директории с визуализациями (для файлов и оснастки)</summary>
    internal const string ViewsCatalogName = "views";
    ///<summary>Имя директории с бэкапами объектов на ТС</summary>
    internal const string BackupsCatalogName = "backups";
    ///<summary>Имя файла с данными объекта</summary>
    internal const string ObjectFileName = "content.bin";
    ///<summary>Имя файла с метаданными объекта</summary>
    internal const string MetadataFileName = "metadata.json";

    private readonly DirectoryInfo _root;
    private readonly ILogger _logger;

    ///<summary>Создает экземпляр хранилища файловых архивов на диске</summary>
    ///<param name="serviceProperties">Конфигурация сервиса файловых архивов</param>
    ///<param name="logger">Реализация <see cref="ILogger"/></param>
    public FileArchiveDiskStorageService(IOptions<ApplicationConfiguration> serviceProperties, ILogger<FileArchiveDiskStorageService> logger)
    {
        // The root directory is created up front so every later path can be combined against it;
        // CreateDirectory does nothing if it already exists.
        _root = Directory.CreateDirectory(serviceProperties.Value.VarPath);
        _logger = logger;
    }

    #region IFileArchiveStorageService

    ///<summary>Создает новый файловый архив</summary>
    ///<param name="archiveId">Идентификатор создаваемого архива</param>
    ///<param name="properties">Параметры создаваемого архива</param>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности создать файловый архив</exception>
    ///<exception cref="ArgumentException">Возникает если параметр <paramref name="properties"/> содержит некорректные значения полей</exception>
    public void CreateArchive(Guid archiveId, FileArchiveCreationRequest properties)
    {
        // Rejecting path separators keeps the archive a single subdirectory directly under the
        // root, since the name is used as a path segment everywhere below.
        if (properties.Name.Contains('/') || properties.Name.Contains('\\'))
        {
            throw new ArgumentException("Имя файлового архива не должно содержать разделителей пути", nameof(properties));
        }

        // CreateSubdirectory succeeds for an existing directory, so an existing archive folder is
        // not an error by itself; only a non-empty one is.
        var newArchive = _root.CreateSubdirectory(properties.Name);

        // create happens not often, use enumeration here
        if (newArchive.Exists && newArchive.EnumerateFileSystemInfos().Any())
        {
            Error.ThrowFileArchiveDirectoryNotEmpty(properties.Name);
        }

        var metadata = new FileArchiveMetadata(archiveId, properties.Database, FileArchiveVersion);
        // CreateNew throws if info.json already exists, so a concurrent creation of the same name
        // cannot silently overwrite the metadata.
        using (var fs = new FileStream(Path.Combine(newArchive.FullName, "info.json"), FileMode.CreateNew))
        {
            using var jsonWriter = new Utf8JsonWriter(fs, new JsonWriterOptions {Indented = true});
            JsonSerializer.Serialize(jsonWriter, metadata, new JsonSerializerOptions {WriteIndented = true});
        }

        // These folders are created after info.json; if writing the metadata fails, the archive is
        // left without its storage folders.
        newArchive.CreateSubdirectory(FilesCatalogName);
        newArchive.CreateSubdirectory(ViewsCatalogName);
        newArchive.CreateSubdirectory(BackupsCatalogName);
        newArchive.CreateSubdirectory(UploadsCatalogName);
    }

    ///<summary>Удаляет указанный файловый архив</summary>
    ///<param name="archiveProperties">Удаляемый файловый архив</param>
    ///<returns><see langword="true"/> в случае успешного удаления, иначе <see langword="false"/></returns>
    ///<remarks>Возвращает <see langword="false"/> если файловый архив не существует</remarks>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности удалить файловый архив</exception>
    public bool DeleteArchive(FileArchiveProperties archiveProperties)
    {
        // The path is rebuilt from the archive name, so an archive renamed in the list would point
        // at a different folder.
        var archivePath = Path.Combine(_root.FullName, archiveProperties.Name);
        if (!Directory.Exists(archivePath))
        {
            return false;
        }

        // Recursive delete removes files, views, backups and unfinished uploads together.
        Directory.Delete(archivePath, recursive: true);
        return true;
    }

    ///<summary>Создает новую загрузку в файловом архиве</summary>
    ///<param name="archiveProperties">Архив, в котором будет создана загрузка</param>
    ///<param name="uploadUid">Идентификатор создаваемой загрузки</param>
    ///<param name="metadata">Метаданные создаваемой загрузки</param>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности создать загрузку</exception>
    public void CreateUpload(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        FileUploadMetadata metadata)
    {
        var uploadPath = GetUploadPath(archiveProperties, uploadUid);
        // The upload directory must exist before the metadata file is opened inside it.
        Directory.CreateDirectory(uploadPath);

        // CreateNew makes a second create for the same upload id fail instead of replacing the
        // expected length and hash.
        using var uploadMetadataFile = File.Open(GetUploadMetadataPath(uploadPath), FileMode.CreateNew, FileAccess.Write);

        using var jsonWriter = new Utf8JsonWriter(uploadMetadataFile, new JsonWriterOptions {Indented = true});
        JsonSerializer.Serialize(jsonWriter, metadata);
    }

    ///<summary>
    ///Проверяет наличие загрузки в файловом архиве
    ///</summary>
    ///<param name="archiveProperties">Архив, в котором ищется загрузка</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<returns><see langword="true"/> в случае если загрузка существует, иначе <see langword="false"/></returns>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности определить наличие загрузки</exception>
    public bool UploadExists(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        // An upload is considered to exist when its metadata file is present, not merely its
        // directory; content.bin appears only after the first chunk.
        return File.Exists(GetUploadMetadataPath(archiveProperties, uploadUid));
    }

    ///<summary>
    ///Возвращает метаданные указанной загрузки
    ///</summary>
    ///<param name="archiveProperties">Файловый архив в котором производится поиск загрузки</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<returns>Метаданные загрузки</returns>
    /// <exception cref="InnerLogicException">Возникает в случае невозможности получить метаданные загрузки</exception>
    public FileUploadMetadata GetUploadMetadata(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        var uploadPath = GetUploadPath(archiveProperties, uploadUid);
        var metadataJson = File.ReadAllText(GetUploadMetadataPath(uploadPath));
        var metadata = JsonSerializer.Deserialize<FileUploadMetadata>(metadataJson);
        // Deserialize returns null for a JSON "null" literal, which is turned into a
        // FormatException rather than passed on.
        return metadata ?? throw new FormatException($"Файл метаданных загрузки [{uploadUid}] имеет некорректный формат");
    }

    ///<summary>
    ///Добавляет данные в загрузку, расположенную в указанном архиве
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в котором производится поиск загрузки</param>
    ///<param name="uploadUid">Идентификатор целевой загрузки</param>
    ///<param name="content">Поток данных для копирования в загрузку</param>
    ///<exception cref="InnerLogicException">Возникает в случае невозможности добавить данные в загрузку</exception>
    public async Task AppendUploadContent(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        Stream content)
    {
        var contentPath = GetUploadContentPath(archiveProperties, uploadUid);
        // Append mode creates content.bin on the first chunk and positions writes at the end, so
        // chunks are only ever added in call order.
        await using var uploadStream = File.Open(contentPath, FileMode.Append);
        await content.CopyToAsync(uploadStream);
        await uploadStream.FlushAsync();
    }

    ///<summary>
    ///Возвращает текущий размер загрузки
    ///</summary>
    ///<param name="archiveProperties">Архив, в котором производится поиск загрузки</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<returns>Размер загрузки в байтах или <see langword="null"/>, если загрузка отсутствует</returns>
    ///<exception cref="InnerLogicException">Возникает в случае невозможности получить размер загрузки</exception>
    public long? GetCurrentUploadLength(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        // A missing content file means no chunk has arrived yet, reported as null rather than zero
        // so callers can tell "not started" from "empty".
        var contentFile = new FileInfo(GetUploadContentPath(archiveProperties, uploadUid));
        if (!contentFile.Exists)
        {
            return null;
        }
        return contentFile.Length;
    }

    ///<summary>
    ///Удаляет указанную загрузку из указанного файлового архива
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в котором должна быть удалена загрузка</param>
    ///<param name="uploadUid">Идентификатор удаляемой загрузки</param>
    ///<returns><see langword="true"/> в случае успешного удаления загрузки, иначе <see langword="false"/></returns>
    ///<remarks>Возвращает <see langword="false"/> если загрузка не существует</remarks>
    public bool DeleteUpload(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        var uploadPath = GetUploadPath(archiveProperties, uploadUid);
        if (!Directory.Exists(uploadPath))
        {
            return false;
        }

        try
        {
            // Failure to delete is logged and reported as false instead of thrown, so callers that
            // ignore the result continue.
            Directory.Delete(uploadPath, recursive: true);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.Message);
            return false;
        }

        return true;
    }

    ///<summary>
    ///Сохраняет указанную загрузку в указанном файловом архиве
    ///</summary>
    ///<param name="archiveProperties">Файловый архив в котором производится поиск загрузки</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<param name="objectId">Идентификатор сущности для загрузки</param>
    ///<param name="type">Тип сущности для загрузки</param>
    ///<exception cref="InnerLogicException">Возникает в случае невозможности сохранить загрузку</exception>
    public void SaveUpload(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        Guid objectId,
        ObjectType type)
    {
        var uploadContentPath = GetUploadContentPath(archiveProperties, uploadUid);
        var objectStorePath = GetObjectStorePath(archiveProperties, type, objectId);
        var objectContentPath = GetObjectContentPath(objectStorePath);

        // The object folder is created before the move because File.Move does not create missing
        // target directories.
        Directory.CreateDirectory(objectStorePath);

        _logger.LogInformation(
            LogEvents.SaveUpload,
            "[{Source}] -> [{Destination}]",
            uploadContentPath,
            objectContentPath);

        // File.Move without overwrite throws if the object already has a content.bin, so an
        // existing object is never replaced by an upload.
        File.Move(uploadContentPath, objectContentPath);
    }

    ///<summary>
    ///Проверяет <b>SHA256-хэш</b> загрузки указанному файловом архиве
    ///</summary>
    ///<param name="archiveProperties">Файловый архив в котором производится поиск загрузки</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<param name="cancellation">Токен отмены</param>
    ///<returns>Флаг совпадения переданного в запросе хэша и хэша загрузки</returns>
    ///<exception cref="InnerLogicException">Возникает в случае невозможности проверить хэш загрузки</exception>
    public async Task<bool> CheckUploadHashAsync(FileArchiveProperties archiveProperties, UploadUid uploadUid, CancellationToken cancellation)
    {
        var metadata = GetUploadMetadata(archiveProperties, uploadUid);

        var contentPath = GetUploadContentPath(archiveProperties, uploadUid);
        await using var stream = File.OpenRead(contentPath);

        using var hashAlgorithm = SHA256.Create();

        // The stored hash is a hex string; FromHexString throws on odd length or non-hex
        // characters. A SHA-256 hash is 32 bytes, i.e. 64 hex characters.
        var expectedChecksum = Convert.FromHexString(metadata.Hash);
        var checksum = await hashAlgorithm.ComputeHashAsync(stream, cancellation);

        // A stored hash of another length never matches, because SequenceEqual also compares
        // length.
        return checksum.SequenceEqual(expectedChecksum);
    }

    ///<summary>
    ///Проверяет наличие сохраненного объекта в указанном файловом архиве
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в котором ищется объект</param>
    ///<param name="objectId">Идентификатор объекта для проверки</param>
    ///<param name="type">Тип объекта для проверки</param>
    ///<returns><see langword="true"/> в случае если объект существует, иначе <see langword="false"/></returns>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности определить наличие объекта</exception>
    public bool ObjectExists(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type)
    {
        var storePath = GetObjectStorePath(archiveProperties, type, objectId);
        // Existence is judged by the object folder, so a folder left without content.bin still
        // counts as existing.
        return Directory.Exists(storePath);
    }

    ///<summary>
    ///Открывает файловый поток для чтения файла архива с данными объекта
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в котором ищется объект</param>
    ///<param name="objectId">Идентификатор объекта</param>
    ///<param name="type">Тип объекта</param>
    ///<returns>Файловый поток в случае успешного открытия</returns>
    ///<exception cref="InnerLogicException">Возникает в случае невозможности открыть поток</exception>
    public Stream OpenObjectContentStream(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type)
    {
        var objectStorePath = GetObjectStorePath(archiveProperties, type, objectId);
        var objectContentPath = GetObjectContentPath(objectStorePath);

        _logger.LogDebug(LogEvents.ReadFile, objectContentPath);
        return File.OpenRead(objectContentPath);
    }

    ///<summary>
    ///Удаляет указанный объект из указанного файлового архива
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в котором ищется объект</param>
    ///<param name="objectId">Идентификатор удаляемого объекта</param>
    ///<param name="type">Тип объекта</param>
    ///<returns><see langword="true"/> в случае успешного удаления файла, иначе <see langword="false"/></returns>
    ///<remarks>Возвращает <see langword="false"/> если объект не существует</remarks>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности удалить объект</exception>
    public bool DeleteObject(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type)
    {
        var objectStorePath = GetObjectStorePath(archiveProperties, type, objectId);
        if (!Directory.Exists(objectStorePath))
        {
            return false;
        }

        _logger.LogInformation(LogEvents.DeleteFile, objectStorePath);
        Directory.Delete(objectStorePath, recursive: true);

        return true;
    }

    /// <summary>
    /// Writes metadata.json beside the object's content.bin, overwriting any earlier one; any
    /// failure is logged and returned as false.
    /// </summary>
    public bool SaveMetadata<T>(FileArchiveProperties archiveProperties, Guid objectId, T manifest)
        where T : IFileMetadata
    {
        try
        {
            var objectStorePath = GetObjectStorePath(archiveProperties, manifest.Type, objectId);
            var objectContentPath = GetObjectContentPath(objectStorePath);
            // This is the object store folder itself; the content path is built only to take its
            // directory back.
            var objectMetadataPath = Path.Combine(Path.GetDirectoryName(objectContentPath)!, MetadataFileName);

            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(manifest,
                new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic),
                    WriteIndented = true,
                }));

            File.WriteAllBytes(objectMetadataPath, bytes);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
            return false;
        }
    }

    #endregion

    #region Private

    ///<summary>Возвращает путь к директории с указанной загрузкой</summary>
    private string GetUploadPath(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        // Layout: root/archive name/uploads/internal upload id.
        return Path.Combine(_root.FullName,
            archiveProperties.Name,
            UploadsCatalogName,
            $"{uploadUid.InternalId}");
    }

    ///<summary>Возвращает путь к файлу метаданных указанной загрузки</summary>
    private string GetUploadMetadataPath(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        return Path.Combine(_root.FullName,
            archiveProperties.Name,
            UploadsCatalogName,
            $"{uploadUid.InternalId}",
            UploadMetadataFileName);
    }

    ///<summary>Возвращает путь к файлу метаданных указанной загрузки</summary>
    private static string GetUploadMetadataPath(string uploadPath) => Path.Combine(uploadPath, UploadMetadataFileName);

    ///<summary>Возвращает путь к файлу содержимого указанной загрузки</summary>
    private string GetUploadContentPath(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        return Path.Combine(_root.FullName,
            archiveProperties.Name,
            UploadsCatalogName,
            $"{uploadUid.InternalId}",
            UploadContentFileName);
    }

    ///<summary>Возвращает путь к указанному объекту в файловом архиве</summary>
    private string GetObjectStorePath(FileArchiveProperties archiveProperties, ObjectType type, Guid objectId)
    {
        // Only files and views have object folders; any other type, including backups, throws
        // here.
        string storePath = type switch
        {
            ObjectType.File => Path.Combine(_root.FullName, archiveProperties.Name, FilesCatalogName, $"{objectId}"),
            ObjectType.View => Path.Combine(_root.FullName, archiveProperties.Name, ViewsCatalogName, $"{objectId}"),
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, $"Неизвестный тип объекта архива: [{type} {objectId}]"),
        };

        return storePath;
    }

    ///<summary>Возвращает путь к файлу с содержимым указанного объекта</summary>
    private static string GetObjectContentPath(string storePath) => Path.Combine(storePath, ObjectFileName);

    #endregion
}
