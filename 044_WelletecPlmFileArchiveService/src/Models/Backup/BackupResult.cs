/*
 * Outcome of a finished backup run: either completed or failed.
 */
namespace Welletec.Plm.FileArchiveService.Models.Backup;

public enum BackupResult
{
    Completed,
    Failed,
}
