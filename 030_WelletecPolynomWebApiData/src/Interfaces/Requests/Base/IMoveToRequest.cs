/*
 * Request to move one Item under a new Owner. It has the same shape as IAddToRequest but is a
 * distinct contract.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Bound to MoveToRequest; other implementations are written through this interface instead of
/// failing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.MoveToRequest))]
public interface IMoveToRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец.
    /// </summary>
    IIdentifiableObject Owner { get; set; }

    /// <summary>
    /// Перемещаемый элемент.
    /// </summary>
    IIdentifiableObject Item { get; set; }
}
