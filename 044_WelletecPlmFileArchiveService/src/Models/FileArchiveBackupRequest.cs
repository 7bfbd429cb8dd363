/*
 * Request models for a backup call: a list of file descriptors plus a backup name, bound to
 * camelCase JSON keys through JsonPropertyName. Each FileDto describes one stored object by id,
 * description, extension, checksum and its algorithm, object type, and creation and modification
 * timestamps.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models
{
    /// <summary>
    /// Positional record, so the JSON property names are attached to the generated properties
    /// through the property: target.
    /// </summary>
    public record FileArchiveBackupRequest(
        [property: JsonPropertyName("files")] List<FileDto> Files,
        [property: JsonPropertyName("backupName")] string BackupName
    );

    public class FileDto
    {
        [JsonPropertyName("id")]
        public Guid Id { get; init; }

        [JsonPropertyName("description")]
        public string Description { get; init; }

        [JsonPropertyName("extension")]
        public string Extension { get; init; }

        [JsonPropertyName("checksum")]
        public string Checksum { get; init; }

        [JsonPropertyName("type")]
        public ObjectType Type { get; init; }

        [JsonPropertyName("checksumAlgorithm")]
        public string ChecksumAlgorithm { get; init; }

        [JsonPropertyName("createdAt")]
        public DateTime CreatedAt { get; init; }

        [JsonPropertyName("modifiedAt")]
        public DateTime ModifiedAt { get; init; }
    }
}
