/*
 * Archive test result, with separate lists for file entries and view entries, serialized as files
 * and views.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public record FileArchiveTestResponse([property: JsonPropertyName("files")] List<FileOutputDto> Files, 
                                            [property: JsonPropertyName("views")] List<FileOutputDto> Views);
