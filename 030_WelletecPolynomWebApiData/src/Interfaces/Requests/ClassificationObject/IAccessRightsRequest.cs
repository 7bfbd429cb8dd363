using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;

/// <summary>
/// Запрос на получение прав доступа к объектам классификации.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.ClassificationObject.AccessRightsRequest))]
public interface IAccessRightsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификаторы.
    /// </summary>
    List<IIdentifiableObject> Identifiers { get; set; }
}
