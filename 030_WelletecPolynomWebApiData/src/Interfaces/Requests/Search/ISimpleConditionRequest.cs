using Welletec.Polynom.Web.Api.Data.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

/// <summary>
/// Bound to System.Text.Json polymorphism with SimpleConditionRequest as the only registered
/// derived type; an unrecognised type discriminator falls back to the interface rather than
/// failing. Definition and target qualifier may be null.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SimpleConditionRequest))]
public interface ISimpleConditionRequest : IWebApiRequest
{
    /// <summary>
    /// Активность условия
    /// </summary>
    bool Enabled { get; set; }
    IIdentifiableObject? Definition { get; set; }
    IIdentifiableObject? SearchConditionTargetQualifier { get; set; }
    /// <summary>
    /// Тип оператора
    /// </summary>
    int Operation { get; set; }
    /// <summary>
    /// Параметры операции
    /// </summary>
    int Options { get; set; }
    /// <summary>
    /// Элемент, значение которого участвует в параметрах
    /// </summary>
    IIdentifiableObject? Value { get; set; }
}
