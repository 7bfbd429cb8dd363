using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос с графическим значением свойственного объекта
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(OpticPropertyValueRequest))] 
public interface IOpticPropertyValueRequest : IWebApiRequest, IIdentifierRequest
{
    /// <summary>
    /// Значение свойства. Графический объект.
    /// </summary>
    IOpticValue Value { get; set; }
}
