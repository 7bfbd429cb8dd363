using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос на установку свойства типа <see cref="ColorPropertyValueRequest"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ColorPropertyValueRequest))]
public interface IColorPropertyValueRequest : IIdentifierRequest, IWebApiRequest
{
    /// <summary>
    /// Значение свойства.
    /// </summary>
    IColorValue Value { get; set; }
}
