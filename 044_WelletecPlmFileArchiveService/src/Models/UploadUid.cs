/*
 * Pairs an archive ID with an internal ID to identify an upload, compared by value as a record.
 */
namespace Welletec.Plm.FileArchiveService.Models;

public record UploadUid(Guid ArchiveId, Guid InternalId);
