using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Formula;

/// <inheritdoc />
public class AddAppointedFormulaRequest : WebApiRequest, IAddAppointedFormulaRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? FormulaAppointer { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? FormulaTargetQualifier { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Formula { get; set; }
}
