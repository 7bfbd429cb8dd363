/*
 * Named target a formula can point at, giving its contract, property type and whether it is
 * linked.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Formulas;

public class FormulaTargetQualifier : NamedObject, IFormulaTargetQualifier
{
    #region IFormulaTargetQualifier

    /// <summary>
    /// Non-nullable but starts null, so it must be assigned before use.
    /// </summary>
    public INamedObject Contract { get; set; } = null!;

    public PropertyType Type { get; set; }

    /// <summary>
    /// Defaults to false on a new instance.
    /// </summary>
    public bool IsLinked { get; set; }

    /// <summary>
    /// Obsolete; AccessRight is named as the replacement.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
