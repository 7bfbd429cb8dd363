/*
 * Groups three optional formula references: a general formula object plus a table column formula
 * and a table row formula. Each starts null, and none is checked here.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

public class PropertyFormulaInfo : IPropertyFormulaInfo
{
  /// <inheritdoc/>
  public IIdentifiableObject? FormulaInfo { get; set; }

  /// <inheritdoc/>
  public ITablePropertyColumnFormula? TablePropertyColumnFormula { get; set; }

  /// <inheritdoc/>
  public ITablePropertyRowFormula? TablePropertyRowFormula { get; set; }
}
