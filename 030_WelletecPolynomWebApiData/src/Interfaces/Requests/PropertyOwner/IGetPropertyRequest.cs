using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на получение значения проперти объекта
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetPropertyRequest))]
public interface IGetPropertyRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец свойства
    /// </summary>
    IIdentifiableObject Owner { get; set; }
    
    /// <summary>
    /// Эталон владельца
    /// </summary>
    IIdentifiableObject Contract { get; set; }
    
    /// <summary>
    /// Определение свойства 
    /// </summary>
    IIdentifiableObject Definition { get; set; }
}
