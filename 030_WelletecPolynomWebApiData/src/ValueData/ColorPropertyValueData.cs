/*
 * A colour property value held as four byte channels, each 0 to 255; the constructor sets DataType
 * to Color.
 */
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Данные значения свойства цветоного типа
/// </summary>
public class ColorPropertyValueData : PropertyValueData
{
    public ColorPropertyValueData()
    {
        DataType = PropertyDataType.Color;
    }

    public byte R { get; set; }
    public byte G { get; set; }
    public byte B { get; set; }
    public byte A { get; set; }
}
