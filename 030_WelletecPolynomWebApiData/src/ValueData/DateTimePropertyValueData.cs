/*
 * A date property value; the constructor sets DataType to DateTime, and a UseTime flag travels
 * beside Value.
 */
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства типа дата
/// </summary>
public class DateTimePropertyValueData : PropertyValueData
{
    public DateTimePropertyValueData()
    {
        DataType = PropertyDataType.DateTime;
    }
    
    public DateTime Value { get; set; }
    public bool UseTime { get; set; }
}
