/*
 * Holds an RTF property value as nullable text stored verbatim, without parsing the markup.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IRtfPropertyValue" />
public class RtfPropertyValue : PropertyValue, IRtfPropertyValue
{
  /// <inheritdoc />
  public RtfPropertyValue()
  {
    // Sets the kind, which JSON skips.
    Type = PropertyType.Rtf;
  }

  /// <inheritdoc />
  public string? Value { get; set; }
}
