/*
 * Holds an enum-string property value as a reference to the selected item, which stays null until
 * one is assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IEnumStringPropertyValue" />
public class EnumStringPropertyValue : PropertyValue, IEnumStringPropertyValue
{
  /// <inheritdoc />
  public EnumStringPropertyValue()
  {
    // Type is excluded from JSON, so this constructor alone sets it.
    Type = PropertyType.EnumString;
  }

  /// <inheritdoc />
  public IEnumStringItem? Value { get; set; }
}
