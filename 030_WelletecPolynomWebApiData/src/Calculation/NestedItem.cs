/*
 * Named, typed entry with a position and its own appointed formulas, held in
 * ContractAppointedFormulas.NestedItems.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.Calculation;

public class NestedItem : NamedObject
{
    public PropertyDataType Type { get; set; }

    public int Position { get; set; }

    public List<AppointedFormula> AppointedFormulas { get; set; } = new();
}
