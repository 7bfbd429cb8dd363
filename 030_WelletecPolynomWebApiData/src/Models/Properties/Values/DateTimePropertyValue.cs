/*
 * Date-time property value: it wraps an optional IDateTimeValue, which in DateTimeValue pairs a
 * DateTime with a UseTime flag, and sets its kind tag once in the constructor.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IDateTimePropertyValue"/>
public class DateTimePropertyValue : PropertyValue, IDateTimePropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public DateTimePropertyValue()
    {
        // Each new instance reports DateTime even before any Value is assigned.
        Type = PropertyType.DateTime;
    }

    /// <inheritdoc cref="IDateTimePropertyValue.Value"/>
    public IDateTimeValue? Value { get; set; }
}
