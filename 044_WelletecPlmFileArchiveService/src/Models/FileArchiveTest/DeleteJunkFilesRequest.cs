/*
 * Request body listing the junk files to delete, under the JSON key files.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public record DeleteJunkFilesRequest([property: JsonPropertyName("files")] List<JunkFileInputDto> Files);
