/*
 * Named formula carrying a string Id that defaults to empty, a code and a body text.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Calculation;

public class Formula : NamedObject, IHaveId
{
    public string Id { get; set; } = string.Empty;

    public string Code { get; set; }

    public string Body { get; set; }
}
