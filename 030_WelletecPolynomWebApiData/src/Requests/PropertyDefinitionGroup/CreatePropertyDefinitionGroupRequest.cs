using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;

/// <summary>Запрос на создание новой группы определений.</summary>
#pragma warning disable CS0618
public class CreatePropertyDefinitionGroupRequest : WebApiRequest, ICreatePropertyDefinitionGroupRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject? Parent { get; set; }

    /// <inheritdoc/>
    public string GroupName { get; set; } = default!;
}
#pragma warning restore CS0618
