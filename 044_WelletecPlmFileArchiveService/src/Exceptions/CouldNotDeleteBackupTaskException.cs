/*
 * An internal signal that a backup task could not be deleted; BackupController passes its
 * BackupTaskId on to an API error.
 */
using System;

namespace Welletec.Plm.FileArchiveService.Exceptions
{
    internal class CouldNotDeleteBackupTaskException : Exception
    {
        public Guid BackupTaskId { get; init; }

        public CouldNotDeleteBackupTaskException(Guid backupTaskId)
        {
            BackupTaskId = backupTaskId;
        }
    }
}
