/*
 * Pairs a backup id with the Task doing the work and translates that task's TaskStatus into a
 * BackupStatus. The task's aggregate exception is passed through unchanged.
 */
namespace Welletec.Plm.FileArchiveService.Services.Backup;

using Welletec.Plm.FileArchiveService.Models.Backup;

public class BackupTask
{
    private readonly Task _task;

    public Guid Id { get; }

    public BackupTask(Guid backupId, Task task)
    {
        this.Id = backupId;
        this._task = task;
    }

    /// <summary>
    /// Pending, running or child-waiting states map to InProgress, success to Completed, and
    /// cancellation or fault to Failed; any other status throws.
    /// </summary>
    internal BackupStatus GetStatus() =>
        this._task.Status switch
        {
            TaskStatus.Created
                or TaskStatus.WaitingForActivation
                or TaskStatus.WaitingToRun
                or TaskStatus.Running
                or TaskStatus.WaitingForChildrenToComplete => BackupStatus.InProgress,
            TaskStatus.RanToCompletion => BackupStatus.Completed,
            TaskStatus.Canceled
                or TaskStatus.Faulted => BackupStatus.Failed,
            _ => throw new Exception(),
        };

    internal AggregateException? GetException() => this._task.Exception;
}
