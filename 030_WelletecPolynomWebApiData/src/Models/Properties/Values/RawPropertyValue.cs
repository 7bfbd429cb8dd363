using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IRawPropertyValue" />
public class RawPropertyValue : PropertyValue, IRawPropertyValue
{
  /// <inheritdoc />
  public string? Value { get; set; }
}
