/*
 * Settings for the XML file logger: whether timestamps are in UTC, and the size limit for each log
 * file in megabytes, which must be at least 1 and defaults to 100.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Logging
{
    public class XmlLoggerConfiguration
    {
        [JsonPropertyName("UtcTimestamps")]
        public bool UtcTimestamps { get; set; }

        [JsonPropertyName("MaxFileSizeMB")]
        [Range(1, int.MaxValue, ErrorMessage = "Максимальный размер файла журнала задан некорректно")]
        public int MaxFileSizeMB { get; set; } = 100;
    }
}
