using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на получение списка привязанных объектов
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetLinkedPropertyRequest))]
public interface IGetLinkedPropertyRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец свойства
    /// </summary>
    IIdentifiableObject Owner { get; set; }
    
    /// <summary>
    /// Определение свойства 
    /// </summary>
    IIdentifiableObject Definition { get; set; }
    
    /// <summary>
    /// Привязанный объект 
    /// </summary>
    IIdentifiableObject? LinkedElement { get; set; }
}
