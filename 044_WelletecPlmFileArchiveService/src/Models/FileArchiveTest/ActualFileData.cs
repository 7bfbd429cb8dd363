/*
 * File state as found in storage during an archive check, written with camelCase JSON names;
 * checksum, size, error and metadata are nullable, so each can be absent for a given file.
 */
using System.Text.Json.Serialization;
using Welletec.Plm.FileArchiveService.Models.Files;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public record ActualFileData
{
    [JsonPropertyName("type")]
    public ObjectType Type { get; init; }
    
    [JsonPropertyName("relativePath")]
    public string? RelativePath { get; set; }
    
    [JsonPropertyName("checksum")]
    public long? Checksum { get; set; }
    
    [JsonPropertyName("size")]
    public long? Size { get; set; }
    
    [JsonPropertyName("error")]
    public string? Error { get; set; }
    
    [JsonPropertyName("metadata")]
    public string? Metadata { get; set; }
}
