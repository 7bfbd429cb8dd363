using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <inheritdoc cref="IRemoveManyOwnConceptsRequest"/>
public class RemoveManyOwnConceptsRequest : RemoveManyRequest, IRemoveManyOwnConceptsRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }
}
