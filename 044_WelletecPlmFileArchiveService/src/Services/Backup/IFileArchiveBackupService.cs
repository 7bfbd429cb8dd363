/*
 * Starts a named backup of an archive's files and returns an id. Status queries take that id and
 * hand back a snapshot through an out parameter.
 */
using Welletec.Plm.FileArchiveService.Models.Backup;

namespace Welletec.Plm.FileArchiveService.Services.Backup
{
    public interface IFileArchiveBackupService
    {
        bool GetBackupStatus(Guid backupId, out BackupStatusSnapshot snapshot);
        Guid StartBackup(Guid faUid, IDictionary<Guid, FileData> files, string backupName);
    }
}
