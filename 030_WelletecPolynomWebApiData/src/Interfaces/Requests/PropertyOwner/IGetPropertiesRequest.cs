using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на получение значений свойств объекта
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetPropertiesRequest))]
public interface IGetPropertiesRequest : IWebApiRequest
{
    /// <summary>
    /// Объект, значения свойств которого необходимо получить
    /// </summary>
    IIdentifiableObject Owner { get; set; }
}
