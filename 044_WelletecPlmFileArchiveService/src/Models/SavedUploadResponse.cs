/*
 * Response to a saved upload, returning its ID under the JSON key fileUid.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models;

public record SavedUploadResponse([property: JsonPropertyName("fileUid")][Required] Guid ID);
