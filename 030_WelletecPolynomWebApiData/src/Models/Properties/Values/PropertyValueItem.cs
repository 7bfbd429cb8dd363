using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
/// <inheritdoc cref="IPropertyValueItem"/>
public class PropertyValueItem : IPropertyValueItem
{
  /// <inheritdoc/>
  public IIdentifiableObject? Value { get; set; }
  /// <inheritdoc/>
  public IIdentifiableObject? Contract { get; set; }

  /// <inheritdoc/>
  public IIdentifiableObject? Definition { get; set; }

  /// <inheritdoc/>
  public EvaluationMode? EvaluationMode { get; set; }
}
