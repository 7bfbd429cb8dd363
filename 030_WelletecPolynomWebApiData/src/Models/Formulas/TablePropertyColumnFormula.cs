/*
 * Formula appointed to a table column, tying a formula reference to a property definition on top
 * of an identifiable object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Formulas;

public class TablePropertyColumnFormula : IdentifiableObject, ITablePropertyColumnFormula
{
    #region IAppointedFormula

    /// <summary>
    /// Both references start null despite their non-nullable types and must be set before use.
    /// </summary>
    public IIdentifiableObject Formula { get; set; } = null!;

    #endregion

    #region ITablePropertyColumnFormula

    /// <summary>
    /// Holds the definition the column formula applies to.
    /// </summary>
    public IIdentifiableObject PropertyDefinition { get; set; } = null!;

    /// <summary>
    /// Obsolete; AccessRight is named as the replacement.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
