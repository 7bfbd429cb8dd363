using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа целое число
/// </summary>
public class IntegerPropertyValueData : PropertyValueData
{
    public IntegerPropertyValueData()
    {
        // Fixes DataType as Integer; a null Value means not set, not zero.
        DataType = PropertyDataType.Integer;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public int? Value { get; set; }
}
