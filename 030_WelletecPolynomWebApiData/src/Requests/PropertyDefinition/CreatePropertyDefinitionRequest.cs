using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;

/// <summary>Запрос на создание определения свойства.</summary>
#pragma warning disable CS0618
public class CreatePropertyDefinitionRequest : WebApiRequest, ICreatePropertyDefinitionRequest
{
    /// <inheritdoc/>
    public IdentifiableObjectType TypeId { get; set; }

    /// <inheritdoc/>
    public string? Name { get; set; } = null!;

    /// <inheritdoc/>
    public string? Description { get; set; } = null!;

    /// <inheritdoc/>
    public string? Code { get; set; }

    /// <inheritdoc/>
    public int? MeasureEntityId { get; set; }

    /// <inheritdoc/>
    public int GroupId { get; set; }
}
#pragma warning restore CS0618
