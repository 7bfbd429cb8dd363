/*
 * Colour property value: it holds an optional IColorValue, such as ColorValue with its four byte
 * channels, and fixes its type tag as Color.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IColorPropertyValue"/>
public class ColorPropertyValue : PropertyValue, IColorPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public ColorPropertyValue()
    {
        // Only the tag is set here, and Value stays null until assigned.
        Type = PropertyType.Color;
    }

    /// <inheritdoc cref="IColorPropertyValue.Value"/>
    public IColorValue? Value { get; set; }
}
