using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;

/// <summary>
/// Установить move-to-группу для определения свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetMoveToGroupPropertyDefinitionGroupRequest))]
public interface ISetMoveToGroupPropertyDefinitionGroupRequest : IWebApiRequest
{
    /// <summary>
    /// Определение свойства
    /// </summary>
    IIdentifiableObject Identifier { get; set; }

    /// <summary>
    /// Группа определений свойства
    /// </summary>
    IIdentifiableObject Group { get; set; }
}
