/*
 * Holds a GUID property value as nullable text, stored as given without parsing or format checks.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IGuidPropertyValue" />
public class GuidPropertyValue : PropertyValue, IGuidPropertyValue
{
  /// <inheritdoc />
  public GuidPropertyValue()
  {
    // Sets the kind, which JSON never carries.
    Type = PropertyType.Guid;
  }

  /// <inheritdoc />
  public string? Value { get; set; }
}
