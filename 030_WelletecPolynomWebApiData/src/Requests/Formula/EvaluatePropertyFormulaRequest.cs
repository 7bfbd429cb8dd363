using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Formula;

/// <inheritdoc />
public class EvaluatePropertyFormulaRequest : WebApiRequest, IEvaluatePropertyFormulaRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Formula { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? ConceptPropertySource { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? PropertyOwner { get; set; }
}
