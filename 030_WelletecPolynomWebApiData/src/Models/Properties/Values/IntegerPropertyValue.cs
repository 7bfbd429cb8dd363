/*
 * Holds an integer property value whose Value starts null, which is distinct from zero.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IIntegerPropertyValue" />
public class IntegerPropertyValue : PropertyValue, IIntegerPropertyValue
{
  /// <inheritdoc />
  public IntegerPropertyValue()
  {
    // Fixes the kind that JSON ignores.
    Type = PropertyType.Integer;
  }

  /// <inheritdoc />
  public int? Value { get; set; }
}
