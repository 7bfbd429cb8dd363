/*
 * Carries the payload for revoking access: the structure object and the access subject, the same
 * pair of nullable identifiers that IAddRightRequest uses.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// Its members match IAddRightRequest exactly. Only the interface and its registered class,
/// RemoveRightRequest, tell the two payloads apart.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RemoveRightRequest))]
public interface IRemoveRightRequest : IWebApiRequest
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
