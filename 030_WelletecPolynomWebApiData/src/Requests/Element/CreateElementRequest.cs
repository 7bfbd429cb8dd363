using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class CreateElementRequest : WebApiRequest, ICreateElementRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ParentGroup { get; set; }

    /// <inheritdoc />
    public string Name { get; set; } = string.Empty;
}
