using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkInstance;

/// <inheritdoc />
public class DeleteLinksRequest : WebApiRequest, IDeleteLinksRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? Element { get; set; }

    /// <inheritdoc />
    public List<IIdentifiableObject> ElementToLinks { get; set; } = [];
}
