using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;

/// <inheritdoc cref="ITablePropertyValue" />
public class TablePropertyValue : PropertyValue, ITablePropertyValue
{
  /// <inheritdoc />
  public TablePropertyValue()
  {
    // Type is not serialized, so table values take their kind only from this constructor.
    Type = PropertyType.Table;
  }

  /// <inheritdoc />
  public ITableValue? Value { get; set; }
}
