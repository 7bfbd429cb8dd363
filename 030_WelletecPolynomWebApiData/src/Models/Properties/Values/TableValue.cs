using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
/// <inheritdoc cref="ITableValue"/>
public class TableValue : ITableValue
{
  /// <inheritdoc/>
  public List<IIdentifiableObject> Columns { get; set; } = new();

  /// <inheritdoc/>
  public List<ITablePropertyRow> Rows { get; set; } = new();
}
