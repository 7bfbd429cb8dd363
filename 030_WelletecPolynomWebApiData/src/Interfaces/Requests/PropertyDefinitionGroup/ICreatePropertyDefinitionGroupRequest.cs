using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;

/// <summary>
/// Запрос на создание группы определений свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreatePropertyDefinitionGroupRequest))]
public interface ICreatePropertyDefinitionGroupRequest : IWebApiRequest
{
    /// <summary>
    /// Id родительской группы
    /// </summary>
    IIdentifiableObject Parent { get; set; }

    /// <summary>
    /// Название группы
    /// </summary>
    string GroupName { get; set; }
}
