using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IDateTimeValue"/>
public class DateTimeValue : IDateTimeValue
{
    /// <inheritdoc cref="IDateTimeValue.Value"/>
    public DateTime Value { get; set; }

    /// <inheritdoc cref="IDateTimeValue.UseTime"/>
    public bool UseTime { get; set; }
}
