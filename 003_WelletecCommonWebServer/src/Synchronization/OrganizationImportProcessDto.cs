using System.Text.Json.Serialization;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary> 
/// Класс OrganizationImportProcessDto описывает свойства объекта, который содержит информацию о процессе импорта данных организации.
/// </summary>
public class OrganizationImportProcessDto
{
    [JsonPropertyName("state")]
    public ProcessState State { get; set; }

    /// <summary>
    /// Filled while the process is running, cancelled or failed; after completion Report carries
    /// the result instead.
    /// </summary>
    [JsonPropertyName("step")]
    public string Step { get; set; } = string.Empty;

    [JsonPropertyName("steps")]
    public List<string> Steps { get; set; } = new();

    [JsonPropertyName("report")]
    public string? Report { get; set; }

    /// <summary>
    /// Set only when the task faulted.
    /// </summary>
    [JsonPropertyName("error")]
    public string? Error { get; set; }
}
