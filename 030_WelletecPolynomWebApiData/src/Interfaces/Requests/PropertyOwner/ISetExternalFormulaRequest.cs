using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку внешних формул
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetExternalFormulaRequest))]
public interface ISetExternalFormulaRequest : IWebApiRequest
{
    /// <summary>
    /// Определение свойства
    /// </summary>
    IIdentifiableObject Definition { get; set; }
    
    /// <summary>
    /// Владелец
    /// </summary>
    IIdentifiableObject Owner { get; set; }
}
