using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;

/// <summary>
/// Запрос на обновление группы определений свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdatePropertyDefinitionGroupRequest))]
public interface IUpdatePropertyDefinitionGroupRequest : IUpdateRequest, IIdentifierRequest
{
    /// <summary>
    /// Новое имя группы определений свойства
    /// </summary>
    Optional<string> Name { get; set; }
    
    /// <summary>
    /// Новое дополнительное описание группы определений свойства
    /// </summary>
    Optional<string> Description { get; set; }
}
