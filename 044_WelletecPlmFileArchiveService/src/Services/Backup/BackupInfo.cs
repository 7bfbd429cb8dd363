/*
 * Holds mutable state for one backup run: its archive, name, task, start time, a progress
 * fraction, and collected general and per-file exceptions.
 */
namespace Welletec.Plm.FileArchiveService.Services.Backup;

using Welletec.Plm.FileArchiveService.Models.Backup;

public class BackupInfo
{
    private double progress;

    public Guid ArchiveId { get; init; }

    public string BackupName { get; init; }

    public BackupTask Task { get; init; }

    public DateTime StartedAt { get; init; }

    public double Progress
    {
        get => this.progress;
        // Out-of-range values are clamped into 0..1, so 1.5 is stored as 1 and -0.2 as 0.
        set => this.progress = Math.Clamp(value, 0, 1);
    }

    public List<Exception> Exceptions { get; } = new();

    public Dictionary<Guid, Exception> FileExceptions { get; } = new();
}
