/*
 * Backup state: besides the two end states, the backup can still be in progress.
 */
namespace Welletec.Plm.FileArchiveService.Models.Backup;

public enum BackupStatus
{
    InProgress,
    Completed,
    Failed
}
