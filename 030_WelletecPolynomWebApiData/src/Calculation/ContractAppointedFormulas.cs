/*
 * Named holder of appointed formulas plus nested items, each of which carries its own appointed
 * formulas.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Calculation;

public class ContractAppointedFormulas : NamedObject
{
    public List<AppointedFormula> AppointedFormulas { get; set; } = new();

    public List<NestedItem> NestedItems { get; set; }

    public bool? IsSystemObject { get; set; }
}
