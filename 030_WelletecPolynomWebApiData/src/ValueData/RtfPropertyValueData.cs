using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства текстового типа с форматированием
/// </summary>
public class RtfPropertyValueData : PropertyValueData
{
    public RtfPropertyValueData()
    {
        // Fixes DataType as Rtf; a null Value means no text.
        DataType = PropertyDataType.Rtf;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public string? Value { get; set; }
}
