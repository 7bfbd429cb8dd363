/*
 * Registry of archives keyed by uid: existence test, adding with creation parameters, deletion and
 * property lookup.
 */
using Welletec.Plm.FileArchiveService.Models;

namespace Welletec.Plm.FileArchiveService.Services;

public interface IFileArchiveListService
{
    bool ArchiveExists(Guid uid);

    void AddArchive(Guid uid, FileArchiveCreationRequest parameters);

    void DeleteArchive(Guid uid);

    FileArchiveProperties GetArchiveProperties(Guid archiveUid);
}
