/*
 * Numeric property value: it references an IDoubleValue, whose DoubleValue form carries a mode, a
 * value, bounds, tolerances and a unit, all nullable except the mode.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IDoublePropertyValue"/>
public class DoublePropertyValue : PropertyValue, IDoublePropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public DoublePropertyValue()
    {
        // The tag is fixed here, and Value stays null until it is set.
        Type = PropertyType.Double;
    }

    /// <inheritdoc cref="IDoublePropertyValue.Value"/>
    public IDoubleValue? Value { get; set; }
}
