using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на добавление строки в табличное свойство
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AddTablePropertyRowRequest))]
public interface  IAddTablePropertyRowRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец свойства
    /// </summary>
    IIdentifiableObject Owner { get; set; }
    
    /// <summary>
    /// Эталон владельца
    /// </summary>
    IIdentifiableObject Concept { get; set; }
    
    /// <summary>
    /// Определение свойства 
    /// </summary>
    IIdentifiableObject Definition { get; set; }

}
