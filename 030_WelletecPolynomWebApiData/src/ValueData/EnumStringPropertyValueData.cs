using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства перечислимый тип (Строковый)
/// </summary>
public class EnumStringPropertyValueData : PropertyValueData
{
    public EnumStringPropertyValueData()
    {
        // Fixes DataType as EnumString; Value starts as a new empty item, so it is never null
        // after construction.
        DataType = PropertyDataType.EnumString;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public EnumStringItem Value { get; set; } = new();
}
