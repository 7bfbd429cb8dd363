/*
 * Per-file outcome of a junk-file deletion, repeating the input's type and path alongside an error
 * code and message.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public class JunkFileOutputDto
{
    [JsonPropertyName("type")]
    public ObjectType Type { get; init; }
    
    [JsonPropertyName("relativePath")]
    public string? RelativePath { get; init; }
    
    [JsonPropertyName("errorCode")]
    public int ErrorCode { get; set; }
    
    [JsonPropertyName("error")] 
    public string Error { get; set; } = "";

    public JunkFileOutputDto()
    { }

    /// <summary>
    /// Copies the type and path from the input; ErrorCode stays 0 and Error stays empty until they
    /// are set.
    /// </summary>
    public JunkFileOutputDto(JunkFileInputDto file)
    {
        Type = file.Type;
        RelativePath = file.RelativePath;
    }
}
