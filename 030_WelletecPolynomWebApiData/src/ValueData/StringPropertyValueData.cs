using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства текстового типа
/// </summary>
public class StringPropertyValueData : PropertyValueData
{
    public StringPropertyValueData()
    {
        // Fixes DataType as String; Value starts as an empty string, not null.
        DataType = PropertyDataType.String;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public string Value { get; set; } = string.Empty;
}
