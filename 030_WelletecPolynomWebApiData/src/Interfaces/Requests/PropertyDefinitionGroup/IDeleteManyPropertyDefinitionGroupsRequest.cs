using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;

/// <summary>
/// Запрос на удаление групп определений свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DeleteManyPropertyDefinitionGroupsRequest))]
public interface IDeleteManyPropertyDefinitionGroupsRequest : IWebApiRequest
{
    /// <summary>
    /// Id групп определений свойства
    /// </summary>
    List<int> GroupIds { get; set; }
}
