using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства перечислимый тип (дробный)
/// </summary>
public class EnumDoublePropertyValueData : PropertyValueData
{
    public EnumDoublePropertyValueData()
    {
        // Fixes DataType as EnumDouble; Value starts as a new empty item, so it is never null
        // after construction.
        DataType = PropertyDataType.EnumDouble;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public EnumDoubleItem Value { get; set; } = new();
}
