/*
 * Numeric-enumeration property value: Value points at an IEnumDoubleItem from the definition's
 * enum items, or is null, rather than holding a number directly.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IEnumDoublePropertyValue"/>
public class EnumDoublePropertyValue : PropertyValue, IEnumDoublePropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EnumDoublePropertyValue()
    {
        // The EnumDouble tag keeps this kind apart from DoublePropertyValue, which stores its
        // number inside an IDoubleValue.
        Type = PropertyType.EnumDouble;
    }

    /// <inheritdoc cref="IEnumDoublePropertyValue.Value"/>
    public IEnumDoubleItem? Value { get; set; }
}
