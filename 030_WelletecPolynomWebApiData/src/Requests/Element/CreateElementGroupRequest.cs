using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class CreateElementGroupRequest : ICreateElementGroupRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ParentGroup { get; set; }

    /// <inheritdoc />
    public string? Name { get; set; }
}
