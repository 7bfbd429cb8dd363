/*
 * Holds a string property value that starts empty rather than null, unlike the other text-based
 * values.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IStringPropertyValue" />
public class StringPropertyValue : PropertyValue, IStringPropertyValue
{
  /// <inheritdoc />
  public StringPropertyValue()
  {
    // JSON ignores Type, so it is set here.
    Type = PropertyType.String;
  }

  /// <inheritdoc />
  public string Value { get; set; } = string.Empty;
}
