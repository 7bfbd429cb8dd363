/*
 * Pairs a backup status with a progress value, serialized as the JSON properties status and
 * progress.
 */
using System.CodeDom.Compiler;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.Backup;

public record BackupStatusUpdate(
    [property: JsonPropertyName("status")]      BackupStatus Status,
    [property: JsonPropertyName("progress")] double   Progress);
