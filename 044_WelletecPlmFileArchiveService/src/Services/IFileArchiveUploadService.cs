/*
 * Upload workflow over one archive. An upload is created from a request, and content is streamed
 * into it from an optional start offset. The caller can then ask whether it is complete, with the
 * status as an out value. Finally the upload is saved as an object of a given type, or it is
 * deleted.
 */
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Files;
using Welletec.Plm.FileArchiveService.Services.Backup;

namespace Welletec.Plm.FileArchiveService.Services
{
    public interface IFileArchiveUploadService
    {
        void CreateUpload(FileArchiveProperties archiveProperties, UploadUid uploadId,
            FileUploadRequest uploadProperties);

        void DeleteUpload(FileArchiveProperties archiveProperties, UploadUid uploadId);

        Task UploadAsync(FileArchiveProperties archiveProperties, UploadUid uploadId, Stream content,
            long? startOffset, CancellationToken cancellation);

        bool IsUploadComplete(FileArchiveProperties archiveProperties, UploadUid uploadId,
            out FileUploadStatus uploadStatus);

        Task<SavedUploadResponse> SaveUploadAsync(FileArchiveProperties archiveProperties, UploadUid uploadId,
            Guid objectId, ObjectType type, CancellationToken cancellation);
    }
}
