using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

/// <inheritdoc />
public class CreateLinkDefinitionRequest : ICreateLinkDefinitionRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ParentLinkDefGroup { get; set; }

    /// <inheritdoc />
    public string SourceName { get; set; } = null!;

    /// <inheritdoc />
    public string? DestinationName { get; set; }
}
