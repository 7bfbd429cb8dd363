/*
 * Holds a set property value as a list of strings that starts empty rather than null. Nothing here
 * removes duplicates.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="ISetPropertyValue" />
public class SetPropertyValue : PropertyValue, ISetPropertyValue
{
  /// <inheritdoc />
  public SetPropertyValue()
  {
    // JSON ignores Type.
    Type = PropertyType.Set;
  }

  /// <inheritdoc />
  public List<string> Value { get; set; } = new();
}
