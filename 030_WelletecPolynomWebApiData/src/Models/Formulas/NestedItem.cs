/*
 * Named nested element with a property type, a position and the list of formulas appointed to it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Formulas;

public class NestedItem : NamedObject, INestedItem
{
    #region INestedItem

    /// <summary>
    /// Starts as an empty list, so an element with no formulas has a count of zero rather than
    /// null.
    /// </summary>
    public List<IAppointedFormula> AppointedFormulas { get; set; } = new();

    public PropertyType Type { get; set; }
    /// <summary>
    /// Defaults to 0; nothing here enforces uniqueness among sibling elements.
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Obsolete; the attribute points to AccessRight.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
