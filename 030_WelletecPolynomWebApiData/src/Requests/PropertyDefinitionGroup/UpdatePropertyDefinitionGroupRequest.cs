using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;

/// <summary>Запрос на обновление существующей группы определений.</summary>
#pragma warning disable CS0618
public class UpdatePropertyDefinitionGroupRequest : UpdateRequest, IUpdatePropertyDefinitionGroupRequest
{
    /// <inheritdoc/>
    public Optional<string> Name { get; set; }

    /// <inheritdoc/>
    public Optional<string> Description { get; set; }
}
#pragma warning restore CS0618
