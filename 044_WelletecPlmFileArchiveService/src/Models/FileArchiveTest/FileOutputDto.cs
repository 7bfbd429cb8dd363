/*
 * One entry of an archive test result: the content ID, object type and checksum algorithm are
 * fixed at creation, while the measured checksum, size, path, error and metadata can be set
 * afterwards.
 */
using System.Text.Json.Serialization;
using Welletec.Plm.FileArchiveService.Models.Files;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public class FileOutputDto
{
    [JsonPropertyName("contentId")]
    public Guid? ContentId { get; init; }
    
    [JsonPropertyName("type")]
    public ObjectType Type { get; init; }

    /// <summary>
    /// The C# names carry an Actual or Check prefix, but the JSON names match ActualFileData's
    /// checksum, size and error.
    /// </summary>
    [JsonPropertyName("checksum")]
    public long? ActualChecksum { get; set; }

    [JsonPropertyName("checksumAlgorithm")]
    public string? ChecksumAlgorithm { get; init; }

    [JsonPropertyName("size")]
    public long? ActualSize { get; set; }

    [JsonPropertyName("relativePath")]
    public string? RelativePath { get; set; }

    [JsonPropertyName("error")]
    public string? CheckError { get; set; }

    [JsonPropertyName("metadata")]
    public string? Metadata { get; set; }
    
}
