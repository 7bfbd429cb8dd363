/*
 * Holds a file's description, extension, checksum, object type and creation and modification times
 * under camelCase JSON names, filled from a FileDto.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.Backup;

public record FileData
{
    [JsonPropertyName("description")] public string?    Description { get; init; }
    [JsonPropertyName("extension")]   public string?    Extension   { get; init; }
    [JsonPropertyName("checksum")]    public string?    Checksum    { get; init; }
    [JsonPropertyName("type")]        public ObjectType Type        { get; init; }
    [JsonPropertyName("createdAt")]   public DateTime   CreatedAt   { get; init; }
    [JsonPropertyName("modifiedAt")]  public DateTime   ModifiedAt  { get; init; }

    /// <summary>
    /// The only constructor copies each of the six values one to one from the DTO; nullable strings
    /// pass through unchanged, including null.
    /// </summary>
    public FileData(FileDto fileDto)
    {
        Description = fileDto.Description;
        Extension   = fileDto.Extension;
        Checksum    = fileDto.Checksum;
        Type        = fileDto.Type;
        CreatedAt   = fileDto.CreatedAt;
        ModifiedAt  = fileDto.ModifiedAt;
    }
}
