/*
 * Upload request giving the content length and hash; validation rejects negative lengths and
 * hashes that contain non-hex characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models;

public record FileUploadRequest(
    [property: JsonPropertyName("length")][Required][Range(0, long.MaxValue)] long Length,
    [property: JsonPropertyName("hash")][Required][RegularExpression("[0-9A-Fa-f]+")] string Hash);
