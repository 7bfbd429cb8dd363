using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос со значениями проперти объекта
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetPropertyValueRequest))] 

public interface ISetPropertyValueRequest : IWebApiRequest, IIdentifierRequest
{
    /// <summary>
    /// Значение свойства.
    /// </summary>
    List<string> Value { get; set; }
} 
