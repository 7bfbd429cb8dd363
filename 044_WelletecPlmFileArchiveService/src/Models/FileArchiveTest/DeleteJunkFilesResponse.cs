/*
 * Response body carrying junk-file deletion results under the JSON key files.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public class DeleteJunkFilesResponse
{
    /// <summary>
    /// The parameterless constructor, used by deserializers, leaves this null; the other
    /// constructor sets it.
    /// </summary>
    [JsonPropertyName("files")]
    public List<JunkFileOutputDto> Files { get; set; } = null!;

    public DeleteJunkFilesResponse()
    { }

    public DeleteJunkFilesResponse(List<JunkFileOutputDto> files)
    {
        Files = files;
    }
}
