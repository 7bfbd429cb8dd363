/*
 * Holds an optic property value whose content is an optic value object, null until assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IOpticPropertyValue" />
public class OpticPropertyValue : PropertyValue, IOpticPropertyValue
{
  /// <inheritdoc />
  public OpticPropertyValue()
  {
    // Sets the kind, which JSON does not carry.
    Type = PropertyType.Optic;
  }

  /// <inheritdoc />
  public IOpticValue? Value { get; set; }
}
