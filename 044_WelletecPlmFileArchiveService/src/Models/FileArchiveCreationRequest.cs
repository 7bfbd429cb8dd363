/*
 * Request body for creating an archive; database and name are both marked required.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models
{
    public record FileArchiveCreationRequest(
        [property: JsonPropertyName("database")][Required] string Database,
        [property: JsonPropertyName("name")][Required] string Name);
}
