using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос на установку свойства типа <see cref="EnumBoolPropertyValueRequest"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumBoolPropertyValueRequest))]
public interface IEnumBoolPropertyValueRequest : IIdentifierRequest, IWebApiRequest
{
    /// <summary>
    /// Значение свойства.
    /// </summary>
    bool? Value { get; set; }
}
