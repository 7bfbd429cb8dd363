/*
 * Storage contract for archives, in-progress uploads and stored objects. Every member except
 * archive creation takes archive properties rather than a bare id. An upload is created with
 * metadata and grows through appended content streams. It can be hash-checked asynchronously and
 * is then saved as an object under an id and type. After that, its content can be opened as a
 * stream, tested for existence or deleted.
 */
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Files;

namespace Welletec.Plm.FileArchiveService.Services;

public interface IFileArchiveStorageService
{
    void CreateArchive(Guid archiveId, FileArchiveCreationRequest properties);

    bool DeleteArchive(FileArchiveProperties archiveProperties);

    void CreateUpload(FileArchiveProperties archiveProperties, UploadUid uploadUid, FileUploadMetadata metadata);

    bool UploadExists(FileArchiveProperties archiveProperties, UploadUid uploadUid);

    FileUploadMetadata GetUploadMetadata(FileArchiveProperties archiveProperties, UploadUid uploadUid);

    /// <summary>
    /// The nullable return lets an implementation report an unknown length separately from zero
    /// bytes.
    /// </summary>
    long? GetCurrentUploadLength(FileArchiveProperties archiveProperties, UploadUid uploadUid);

    Task AppendUploadContent(FileArchiveProperties archiveProperties, UploadUid uploadUid, Stream content);

    bool DeleteUpload(FileArchiveProperties archiveProperties, UploadUid uploadUid);

    Task<bool> CheckUploadHashAsync(FileArchiveProperties archiveProperties, UploadUid uploadUid,
        CancellationToken cancellation);

    void SaveUpload(FileArchiveProperties archiveProperties, UploadUid uploadUid, Guid objectId, ObjectType type);

    bool ObjectExists(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type);

    Stream OpenObjectContentStream(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type);

    bool DeleteObject(FileArchiveProperties archiveProperties, Guid objectId, ObjectType type);

    /// <summary>
    /// Generic over IFileMetadata, so any metadata kind that carries an object type can be stored.
    /// </summary>
    bool SaveMetadata<T>(FileArchiveProperties archiveProperties, Guid objectId, T manifest)
        where T : IFileMetadata;
}
