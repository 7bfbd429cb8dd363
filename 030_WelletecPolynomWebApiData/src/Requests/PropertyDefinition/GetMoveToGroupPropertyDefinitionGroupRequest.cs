using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;

/// <summary>Запрос на перенос определения свойства в другую группу определений свойств.</summary>
public class GetMoveToGroupPropertyDefinitionGroupRequest : WebApiRequest, IGetMoveToGroupPropertyDefinitionGroupRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Identifier { get; set; } = null!;

    /// <inheritdoc/>
    public IIdentifiableObject Group { get; set; } = null!;
}
