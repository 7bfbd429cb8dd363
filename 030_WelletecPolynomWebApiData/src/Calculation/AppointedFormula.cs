/*
 * Ties a formula to the object it is appointed to, with a target qualifier and a position.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;

namespace Welletec.Polynom.Web.Api.Data.Calculation;

public class AppointedFormula : IdentifiableObject
{
    public ClassifiableObject FormulaAppointer { get; set; }

    public Formula Formula { get; set; } = new();

    public FormulaTargetQualifier FormulaTargetQualifier { get; set; }

    public int Position { get; set; }
}
