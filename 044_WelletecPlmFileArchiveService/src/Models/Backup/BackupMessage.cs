/*
 * Outcome of a backup run: the manifest's identifiers and start time, plus the finish time, an
 * overall result, a run-level exception and per-file exceptions keyed by file Guid.
 */
namespace Welletec.Plm.FileArchiveService.Models.Backup;

public class BackupMessage
{
    public IDictionary<Guid, Exception> FileExceptions { get; set; } = new Dictionary<Guid, Exception>();
    public Guid ArchiveId { get; init; }
    public string? BackupName { get; init; }
    public Guid BackupId { get; init; }
    public BackupResult BackupResult { get; set; }
    public DateTime StartedAt { get; init; }
    public DateTime FinishedAt { get; init; }
    public Exception? Exception { get; set; }
}
