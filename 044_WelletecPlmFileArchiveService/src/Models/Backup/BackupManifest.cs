/*
 * Describes one backup run of an archive; the Files map keyed by Guid is held in memory only,
 * because JsonIgnore keeps it out of the serialized JSON.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.Backup;

public class BackupManifest
{ 
    [JsonIgnore]
    public Dictionary<Guid, FileData> Files { get; init; } = new Dictionary<Guid, FileData>();
    
    public Guid ArchiveId { get; init; }
    
    public string? BackupName { get; init; }
    
    public Guid BackupId { get; init; }

    public DateTime StartedAt { get; init; }
};
