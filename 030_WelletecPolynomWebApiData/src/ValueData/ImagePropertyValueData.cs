using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства картинки
/// </summary>
public class ImagePropertyValueData : PropertyValueData
{
    public ImagePropertyValueData()
    {
        // Fixes DataType as Image; Value starts as an empty string, so the IsEmpty flag signals
        // absence rather than null.
        DataType = PropertyDataType.Image;
    }
    
    /// <summary>
    /// Значение является пустым
    /// </summary>
    public bool IsEmpty { get; set; }
    /// <summary>
    /// Значение
    /// </summary>
    public string Value { get; set; } = string.Empty;
}
