using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;

/// <inheritdoc cref="ITablePropertyValueColumn" />
public class TablePropertyValueColumn : AccessControlObject, ITablePropertyValueColumn
{
  /// <inheritdoc />
  public IIdentifiableObject? Formula { get; set; }

  /// <inheritdoc />
  public bool IsFormulaOverriddenByNull { get; set; }

  /// <inheritdoc />
  public IIdentifiableObject? MeasureUnit { get; set; }

  /// <inheritdoc />
  public string Name { get; set; } = string.Empty;

  /// <inheritdoc />
  public IIdentifiableObject? OwnerValue { get; set; }

  /// <inheritdoc />
  public ITablePropertyDefinitionColumn? TablePropertyDefinitionColumn { get; set; }

  /// <inheritdoc />
  public PropertyType Type { get; set; }

  /// <inheritdoc />
  public int Width { get; set; }
}
