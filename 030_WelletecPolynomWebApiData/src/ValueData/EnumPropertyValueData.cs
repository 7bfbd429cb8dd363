using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства перечислимый тип (Строковый идентификатор)
/// </summary>
public class EnumPropertyValueData : PropertyValueData
{
    public EnumPropertyValueData()
    {
        // Fixes DataType as Enum; here the value is a nullable string identifier rather than an
        // item object.
        DataType = PropertyDataType.Enum;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public string? Value { get; set; }
}
