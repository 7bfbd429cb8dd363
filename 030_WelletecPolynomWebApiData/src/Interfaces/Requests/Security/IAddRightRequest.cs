/*
 * Carries the payload for granting access: a structure object and an access subject, both given as
 * nullable identifiable objects.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// An AddRightRequest instance is written with its own properties and no type discriminator, while
/// an unregistered implementation falls back to this interface's two members instead of failing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AddRightRequest))]
public interface IAddRightRequest : IWebApiRequest
{
    /// <summary>
    /// Объект структуры
    /// </summary>
    IIdentifiableObject? StructureItem { get; set; }

    /// <summary>
    /// Субъект доступа
    /// </summary>
    IIdentifiableObject? AccessSubject { get; set; }
}
