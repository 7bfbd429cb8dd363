/*
 * Request that carries a list of identifier objects to remove. It has the same shape as
 * IDeleteManyRequest but is a separate type.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Bound to RemoveManyRequest, with fallback to this interface for unregistered implementations.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.RemoveManyRequest))]
public interface IRemoveManyRequest : IWebApiRequest
{
    /// <summary>
    /// Перечень объектов-идентификаторов
    /// </summary>
    List<IIdentifiableObject> Identifiers { get; set; }
}
