using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа bool
/// </summary>
public class BooleanPropertyValueData : PropertyValueData
{
    public BooleanPropertyValueData()
    {
        // A plain bool has no null state, so an unset value reads as false.
        DataType = PropertyDataType.Boolean;
    }
    
    /// <summary>
    /// Значение свойства
    /// </summary>
    public bool Value { get; set; }
}
