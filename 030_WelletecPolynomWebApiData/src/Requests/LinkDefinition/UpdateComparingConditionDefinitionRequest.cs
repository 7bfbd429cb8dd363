using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkDefinition;

/// <inheritdoc />
public class UpdateComparingConditionDefinitionRequest : IUpdateComparingConditionDefinitionRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? ComparingConditionDefinition { get; set; }

    /// <inheritdoc />
    public string? Name { get; set; }

    /// <inheritdoc />
    public string? Code { get; set; }

    /// <inheritdoc />
    public bool IsMandatory { get; set; }

    /// <inheritdoc />
    public int Operation { get; set; }

    /// <inheritdoc />
    public int Options { get; set; }
}
