using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
/// <inheritdoc cref="ILinkedPropertyValueItem"/>
public class LinkedPropertyValueItem : ILinkedPropertyValueItem
{
  /// <inheritdoc/>
  public IIdentifiableObject? LinkedProperty { get; set; }

  /// <inheritdoc/>
  public IIdentifiableObject? Contract { get; set; }

  /// <inheritdoc/>
  public IIdentifiableObject? Definition { get; set; }
}
