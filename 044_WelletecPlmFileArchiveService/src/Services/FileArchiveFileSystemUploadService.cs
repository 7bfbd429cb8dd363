using Welletec.Plm.FileArchiveService.Errors;
using Welletec.Plm.FileArchiveService.Models;

namespace Welletec.Plm.FileArchiveService.Services;

///<summary>Сервис загрузки файлов в файловом хранилище</summary>
public class FileArchiveFileSystemUploadService : IFileArchiveUploadService
{
    private readonly IFileArchiveStorageService _fileArchiveStore;

    ///<summary>Создает экземпляр сервиса загрузки</summary>
    ///<param name="fileArchiveStore">Файловое хранилище</param>
    public FileArchiveFileSystemUploadService(IFileArchiveStorageService fileArchiveStore)
    {
        _fileArchiveStore = fileArchiveStore;
    }

    #region IFileArchiveUploadService

    ///<summary>Создает новую загрузку</summary>
    ///<param name="archiveProperties">Файловый архив, в котором будет создана загрузка</param>
    ///<param name="uploadUid">Идентификатор создаваемой загрузки</param>
    ///<param name="uploadProperties">Параметры создаваемой загрузки</param>
    ///<exception cref="FileArchiveException"> Возникает если в файловом архиве уже существует загрузка</exception>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности создать загрузку</exception>
    public void CreateUpload(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        FileUploadRequest uploadProperties)
    {
        // The existence check and creation are separate calls; the CreateNew in the store still
        // catches a race between them.
        if (_fileArchiveStore.UploadExists(archiveProperties, uploadUid))
        {
            Error.ThrowUploadAlreadyExists(uploadUid);
        }

        var metadata = new FileUploadMetadata(uploadProperties.Length, uploadProperties.Hash);
        _fileArchiveStore.CreateUpload(archiveProperties, uploadUid, metadata);
    }

    ///<summary>Удаляет указанную загрузку</summary>
    ///<param name="archiveProperties">Архив с загрузкой</param>
    ///<param name="uploadUid">Идентификатор удаляемой загрузки</param>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности удалить загрузку</exception>
    public void DeleteUpload(FileArchiveProperties archiveProperties, UploadUid uploadUid)
    {
        _fileArchiveStore.DeleteUpload(archiveProperties, uploadUid);
    }

    ///<summary>
    ///Отправляет файл на загрузку в указанный файловый архив
    ///</summary>
    ///<param name="archiveProperties">Файловый архив, в который производится загрузка файла</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<param name="content">Поток данных для загрузки</param>
    ///<param name="startOffset">Начальная позиция загрузки</param>
    ///<param name="cancellation">Токен отмены</param>
    /// <exception cref="FileArchiveException">Возникает в случае если загрузка не существует или загрузка начата ранее</exception>
    /// <exception cref="InnerLogicException">Возникает в случае невозможности обработать запрос на загрузку</exception>
    public async Task UploadAsync(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        Stream content,
        long? startOffset,
        CancellationToken cancellation)
    {
        if (!_fileArchiveStore.UploadExists(archiveProperties, uploadUid))
        {
            throw Error.ThrowUploadNotExist(uploadUid);
        }

        var currentUploadLength = _fileArchiveStore.GetCurrentUploadLength(archiveProperties, uploadUid);
        // Offsets must match the stored length exactly. For example, with 1000 bytes stored,
        // offset 500 means already started, 1200 is invalid, and only 1000 appends.
        switch (currentUploadLength)
        {
            case not null when startOffset < currentUploadLength:
                throw Error.ThrowUploadAlreadyStarted(uploadUid);
            case not null when startOffset != currentUploadLength:
                throw Error.ThrowInvalidRequestParameters();
            // Before the first chunk, a missing offset or offset 0 are both accepted as the start.
            case null when startOffset is not null and not 0:
                throw Error.ThrowUploadNotStarted(uploadUid);
        }

        await _fileArchiveStore.AppendUploadContent(archiveProperties, uploadUid, content);
    }

    ///<summary>Проверяет завершенность указанной загрузки</summary>
    ///<param name="archiveProperties">Архив с загрузкой</param>
    ///<param name="uploadUid">Идентификатор загрузки</param>
    ///<param name="uploadStatus">Параметры загрузки</param>
    ///<returns>Флаг завершенности загрузки</returns>
    ///<exception cref="InnerLogicException"> Возникает в случае невозможности проверить завершенность загрузки</exception>
    public bool IsUploadComplete(FileArchiveProperties archiveProperties, UploadUid uploadUid, out FileUploadStatus? uploadStatus)
    {
        uploadStatus = null;
        if (!_fileArchiveStore.UploadExists(archiveProperties, uploadUid))
        {
            return false;
        }

        var currentUploadLength = _fileArchiveStore.GetCurrentUploadLength(archiveProperties, uploadUid);
        if (currentUploadLength == null)
        {
            return false;
        }

        var metadata = _fileArchiveStore.GetUploadMetadata(archiveProperties, uploadUid);
        // An upload longer than the declared length still counts as complete here; the hash check
        // at save time is what rejects bad content.
        if (currentUploadLength < metadata.Length)
        {
            uploadStatus = new FileUploadStatus(currentUploadLength.Value);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Verifies the hash, moves the content into the object store, then removes the upload folder
    /// with its metadata.
    /// </summary>
    public async Task<SavedUploadResponse> SaveUploadAsync(
        FileArchiveProperties archiveProperties,
        UploadUid uploadUid,
        Guid objectId,
        ObjectType type,
        CancellationToken cancellation)
    {
        if (!_fileArchiveStore.UploadExists(archiveProperties, uploadUid))
        {
            throw Error.ThrowUploadNotExist(uploadUid);
        }

        var hashMatched = await _fileArchiveStore.CheckUploadHashAsync(archiveProperties, uploadUid, cancellation);
        if (!hashMatched)
        {
            // On mismatch the upload is kept, so its content and metadata stay on disk.
            throw Error.ThrowUploadChecksumMismatch(uploadUid);
        }

        _fileArchiveStore.SaveUpload(archiveProperties, uploadUid, objectId, type);
        // This runs after the move, so it only removes the metadata and the empty folder; its
        // false result is ignored.
        _fileArchiveStore.DeleteUpload(archiveProperties, uploadUid);

        return new SavedUploadResponse(objectId);
    }

    #endregion
}
