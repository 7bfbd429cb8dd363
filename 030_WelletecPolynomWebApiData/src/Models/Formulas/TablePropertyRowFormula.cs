/*
 * Formula appointed to one table cell, located by column and row numbers; unlike the column
 * variant it has no base class.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Formulas;

public class TablePropertyRowFormula : ITablePropertyRowFormula
{
    #region IAppointedFormula

    /// <summary>
    /// Non-nullable but starts null, so it must be assigned before use.
    /// </summary>
    public IIdentifiableObject Formula { get; set; } = null!;

    #endregion
    #region ITablePropertyRowFormula

    /// <summary>
    /// Both coordinates default to 0, and nothing here checks their range.
    /// </summary>
    public int ColumnNumber { get; set; }

    public int RowNumber { get; set; }

    #endregion
}
