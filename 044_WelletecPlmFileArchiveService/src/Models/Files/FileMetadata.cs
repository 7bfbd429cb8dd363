/*
 * File-kind metadata: name, directory and extension, with Type fixed to File.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.Files;

public class FileMetadata : IFileMetadata
{
    [JsonPropertyName("filename")]
    public string? Filename { get; init; }
    
    [JsonPropertyName("directory")]
    public string? Directory { get; init; }
    
    [JsonPropertyName("extension")]
    public string? Extension { get; init; }

    /// <summary>
    /// Computed on each read, so it is serialized as File but has no setter for JSON to fill.
    /// </summary>
    [JsonPropertyName("type")]
    public ObjectType Type => ObjectType.File; 
    
}
