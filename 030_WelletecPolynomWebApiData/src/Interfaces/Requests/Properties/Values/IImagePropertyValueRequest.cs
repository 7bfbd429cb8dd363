using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос на установку свойства типа <see cref="ImagePropertyValueRequest"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ImagePropertyValueRequest))]
public interface IImagePropertyValueRequest : IIdentifierRequest, IWebApiRequest
{
    /// <summary>
    /// Значение свойства.<br/>
    /// base64 строка.
    /// </summary>
    string Value { get; set; }
}
