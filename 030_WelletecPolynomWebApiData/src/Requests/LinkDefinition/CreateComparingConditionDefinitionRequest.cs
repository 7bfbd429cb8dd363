using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

/// <inheritdoc />
public class CreateComparingConditionDefinitionRequest : ICreateComparingConditionDefinitionRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinition { get; set; }

    /// <inheritdoc />
    public string? Name { get; set; }
}
