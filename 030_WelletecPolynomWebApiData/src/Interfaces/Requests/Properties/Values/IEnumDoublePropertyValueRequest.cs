using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;

/// <summary>
/// Запрос на установку свойства типа <see cref="EnumDoublePropertyValueRequest"/>.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnumDoublePropertyValueRequest))]
public interface IEnumDoublePropertyValueRequest : IIdentifierRequest, IWebApiRequest
{
    /// <summary>
    /// Значение свойства.<br/>
    /// (значение из <see cref="IEnumValue"/> с <see cref="IEnumValue.DefaultFactor"/> = true, если null, значение из первого элемента с <see cref="IEnumValue.Level"/> = 0).
    /// </summary>
    double? Value { get; set; }
}
