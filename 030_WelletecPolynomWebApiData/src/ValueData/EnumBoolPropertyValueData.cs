using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства перечислимый тип (да-нет)
/// </summary>
public class EnumBoolPropertyValueData : PropertyValueData
{
    public EnumBoolPropertyValueData()
    {
        // Fixes DataType as EnumBool; Value starts as null, unlike the other enum kinds, which
        // create an empty item.
        DataType = PropertyDataType.EnumBool;
    }

    /// <summary>
    /// Значение свойства
    /// </summary>
    public EnumBoolItem Value { get; set; } = null!;
}
