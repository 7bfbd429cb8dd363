using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkInstance;

/// <inheritdoc cref="IAddConceptsRequest"/>
public class AddConceptsRequest : WebApiRequest, IAddConceptsRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject LinkInstance { get; set; }

    /// <inheritdoc/>
    public List<IIdentifiableObject> Concepts { get; set; } = new();
}
