using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
/// <inheritdoc cref="ITablePropertyRow"/>
public class TablePropertyRow : AccessControlObject, ITablePropertyRow
{
  /// <inheritdoc/>
  public List<IIdentifiableObject> CellValues { get; set; } = new();

  /// <inheritdoc/>
  public IIdentifiableObject? Owner { get; set; }

  /// <inheritdoc/>
  public IIdentifiableObject? OwningValue { get; set; }

  /// <inheritdoc/>
  public int Position { get; set; }
}
