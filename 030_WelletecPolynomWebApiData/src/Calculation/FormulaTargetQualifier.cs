/*
 * Identifies a formula target by property data type and owning contract.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.Calculation;

public class FormulaTargetQualifier : NamedObject
{
    public PropertyDataType Type { get; set; }

    public Contract OwnerContract { get; set; }
}
