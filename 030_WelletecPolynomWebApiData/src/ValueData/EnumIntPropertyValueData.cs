using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства перечислимый тип (целое)
/// </summary>
public class EnumIntPropertyValueData : PropertyValueData
{
    public EnumIntPropertyValueData()
    {
        // Fixes DataType as EnumInt; Value starts as a new empty item, so it is never null after
        // construction.
        DataType = PropertyDataType.EnumInt;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public EnumIntItem Value { get; set; } = new();
}
