/*
 * Request body for an archive test, choosing its CheckMode under the key checkMode.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.FileArchiveTest;

public record FileArchiveTestRequest([property: JsonPropertyName("checkMode")] CheckMode CheckMode);
