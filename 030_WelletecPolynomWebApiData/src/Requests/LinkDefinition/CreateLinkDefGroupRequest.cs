using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

/// <inheritdoc />
public class CreateLinkDefGroupRequest : ICreateLinkDefGroupRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ParentLinkDefGroup { get; set; }

    /// <inheritdoc />
    public string Name { get; set; } = null!;
}
