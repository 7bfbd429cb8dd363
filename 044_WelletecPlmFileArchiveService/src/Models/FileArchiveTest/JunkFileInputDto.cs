/*
 * Identifies one junk file to delete by its object type and relative path.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public class JunkFileInputDto
{
    [JsonPropertyName("type")]
    public ObjectType Type { get; init; }
    
    [JsonPropertyName("relativePath")] 
    public string? RelativePath { get; set; }
}
