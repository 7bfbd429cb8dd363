using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос на установку свойства типа <see cref="DateTimePropertyValueRequest"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DateTimePropertyValueRequest))]
public interface IDateTimePropertyValueRequest : IIdentifierRequest, IWebApiRequest
{
    /// <summary>
    /// Значение свойства.
    /// </summary>
    IDateTimeValue Value { get; set; }
}
