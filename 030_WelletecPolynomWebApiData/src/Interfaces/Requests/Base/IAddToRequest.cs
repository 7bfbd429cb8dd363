/*
 * Request to add a single Item to an Owner, the one-object form of IAddManyToRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Serialization maps this interface to AddToRequest; other implementations are written as this
/// interface instead of failing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.AddToRequest))]
public interface IAddToRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец.
    /// </summary>
    IIdentifiableObject Owner { get; set; }

    /// <summary>
    /// Добавляемый элемент.
    /// </summary>
    IIdentifiableObject Item { get; set; }
}
