using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Ra and Rz are both kept; UseRa defaults to false when omitted from JSON.
/// </summary>
public record RoughnessValueDto: ComplexValueDto
{
    /// <summary>
    /// Ra c редакцией ГОСТ 2789-73, мкм
    /// </summary>
    [JsonPropertyName("ra")]
    public double Ra { get; set; }

    /// <summary>
    /// Rz
    /// </summary>
    [JsonPropertyName("rz")]
    public double Rz { get; set; }

    /// <summary>
    /// Использовать Ra
    /// </summary>
    [JsonPropertyName("useRa")]
    public bool UseRa { get; set; }
}
