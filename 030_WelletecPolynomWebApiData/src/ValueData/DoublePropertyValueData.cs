using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа double
/// </summary>
public class DoublePropertyValueData : PropertyValueData
{
    public DoublePropertyValueData()
    {
        // Fixes DataType as Double. Value, the limits and the tolerances are nullable, so null
        // means not set rather than zero; MeasureUnit is optional too, and this type enforces no
        // order between MinValue and MaxValue.
        DataType = PropertyDataType.Double;
    }
    
    /// <summary>
    /// Режим для ввода значения
    /// </summary>
    public DoubleValueMode Mode { get; set; }
    /// <summary>
    /// Значение свойства
    /// </summary>
    public double? Value { get; set; }
    /// <summary>
    /// Минимально допустимое значение свойства
    /// </summary>
    public double? MinValue { get; set; }
    /// <summary>
    /// Максимально допустимое значение свойств
    /// </summary>
    public double? MaxValue { get; set; }
    /// <summary>
    /// Нижнее отклонение
    /// </summary>
    public double? LowerTolerance { get; set; }
    /// <summary>
    /// Верхнее отклонение
    /// </summary>
    public double? UpperTolerance { get; set; }
    /// <summary>
    /// Единица измерения
    /// </summary>
    public IdentifiableObject? MeasureUnit { get; set; }
}
