/*
 * Generic enumeration property value: unlike the typed enum kinds, it stores the choice as a plain
 * nullable string, not as an item reference.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IEnumPropertyValue"/>
public class EnumPropertyValue : PropertyValue, IEnumPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EnumPropertyValue()
    {
        // The Enum tag is separate from EnumBool, EnumDouble and EnumInt.
        Type = PropertyType.Enum;
    }

    /// <inheritdoc cref="IEnumPropertyValue.Value"/>
    public string? Value { get; set; }
}
