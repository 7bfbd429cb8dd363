/*
 * Boolean property value: a nullable flag on top of PropertyValue, with its type tag fixed when
 * the object is constructed.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IBooleanPropertyValue"/>
public class BooleanPropertyValue : PropertyValue, IBooleanPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public BooleanPropertyValue()
    {
        // Value starts null, so the property has three states: true, false and unset.
        Type = PropertyType.Boolean;
    }

    /// <inheritdoc cref="IBooleanPropertyValue.Value"/>
    public bool? Value { get; set; }
}
