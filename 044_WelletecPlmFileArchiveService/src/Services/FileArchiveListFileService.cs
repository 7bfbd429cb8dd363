using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;

using Microsoft.Extensions.Options;

namespace Welletec.Plm.FileArchiveService.Services;

///<summary>Сервис учета файловых архивов с данными хранения в файле</summary>
public class FileArchiveListFileService : IFileArchiveListService
{
    /// <summary>
    /// Reading tolerates comments, trailing commas and any property case so a hand-edited data.json
    /// still loads.
    /// </summary>
    private static readonly JsonSerializerOptions _propertiesSerializationOptions =
        new()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            PropertyNameCaseInsensitive = true,
            WriteIndented = true
        };
    private const string FileName = "data.json";

    private readonly string _serviceDataPath;
    private readonly FileArchiveServiceData _serviceData;
    private readonly ILogger _logger;
    private readonly object _serviceDataSyncRoot = new();

    ///<summary>Создает экземпляр сервиса файловых архивов</summary>
    ///<param name="configuration">Конфигурация сервиса файловых архивов</param>
    ///<param name="logger">Реализация <see cref="ILogger"/></param>
    public FileArchiveListFileService(IOptions<ApplicationConfiguration> configuration, ILogger<FileArchiveListFileService> logger)
    {
        _logger = logger;

        Directory.CreateDirectory(configuration.Value.VarPath);
        _serviceDataPath = Path.Combine(configuration.Value.VarPath, FileName);

        if (File.Exists(_serviceDataPath))
        {
            // A present but unreadable file throws from the constructor instead of being replaced
            // with an empty list.
            _serviceData = ReadArchiveList();
        }
        else
        {
            _serviceData = new FileArchiveServiceData();
            // The empty list is written at once so data.json exists from the first start.
            WriteArchiveList();
        }
    }

    #region IFileArchiveService

    ///<summary>Проверяет наличие архива с указанным идентификатором</summary>
    ///<param name="archiveUid">Идентификатор файлового архива для проверки</param>
    ///<returns><see langword="true"/> если файловый архив с указанным идентификатором существует; в противном случае, <see langword="false"/></returns>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности выполнить проверку</exception>
    public bool ArchiveExists(Guid archiveUid)
    {
        lock (_serviceDataSyncRoot)
        {
            return _serviceData.FileArchives.ContainsKey(archiveUid);
        }
    }

    ///<summary>Создает новый файловый архив</summary>
    ///<param name="archiveUid">Идентификатор создаваемого архива</param>
    ///<param name="parameters">Параметры создаваемого файлового архива</param>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности создать архив</exception>
    ///<exception cref="ArgumentException"> Возникает если параметр <paramref name="parameters"/> содержит некорректные значения полей</exception>
    ///<exception cref="FileArchiveException"> Возникает в случае если файловый архив уже существует</exception>
    public void AddArchive(Guid archiveUid, FileArchiveCreationRequest parameters)
    {
        lock (_serviceDataSyncRoot)
        {
            var properties = new FileArchiveProperties(parameters.Name, parameters.Database);

            // TryAdd keeps the first registration for an id; a repeat throws and the file is not
            // rewritten.
            if (!_serviceData.FileArchives.TryAdd(archiveUid, properties))
            {
                throw Error.ThrowFileArchiveAlreadyExist(archiveUid);
            }

            WriteArchiveList();
        }
    }

    ///<summary>
    ///Удаляет указанный архив
    ///</summary>
    ///<param name="archiveUid">Идентификатор удаляемого архива</param>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности удалить файловый архив</exception>
    public void DeleteArchive(Guid archiveUid)
    {
        lock (_serviceDataSyncRoot)
        {
            // Removing an unknown id is not an error, and the file is rewritten anyway.
            _serviceData.FileArchives.Remove(archiveUid);
            WriteArchiveList();
        }
    }

    ///<summary>
    ///Возвращает параметры указанного файлового архива
    ///</summary>
    ///<param name="archiveUid">Идентификатор целевого архива</param>
    ///<returns>Параметры указанного файлового архива</returns>
    ///<exception cref="FileArchiveException">Возникает в случае если файловый архив не существует</exception>
    public FileArchiveProperties GetArchiveProperties(Guid archiveUid)
    {
        lock (_serviceDataSyncRoot)
        {
            if (_serviceData.FileArchives.TryGetValue(archiveUid, out var archive))
            {
                return archive;
            }

            throw Error.ThrowFileArchiveNotExists(archiveUid);
        }
    }

    #endregion

    #region Private

    private FileArchiveServiceData ReadArchiveList()
    {
        try
        {
            var jsonData = File.ReadAllText(_serviceDataPath);
            var serviceData = JsonSerializer.Deserialize<FileArchiveServiceData>(jsonData, _propertiesSerializationOptions);
            // A file holding only the JSON literal null deserializes to null and is reported as a
            // load failure.
            return serviceData ?? throw Error.ThrowCouldNotLoadFileArchiveList(FileName);
        }
        catch (JsonException exception)
        {
            _logger.LogError(exception, exception.Message);
            throw Error.ThrowWrongFileListFormat(FileName);
        }
    }

    private void WriteArchiveList()
    {
        // Lock is re-entrant, so callers already holding it can call this; it also keeps any
        // direct caller from writing while the dictionary changes.
        lock (_serviceDataSyncRoot)
        {
            var jsonData = JsonSerializer.Serialize(_serviceData, _propertiesSerializationOptions);
            // The whole list is rewritten in place; a failure mid-write can leave data.json
            // truncated.
            File.WriteAllText(_serviceDataPath, jsonData);
        }
    }

    #endregion
}
