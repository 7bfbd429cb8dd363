/*
 * Request that names the objects to delete as a list of identifier objects, with no owner
 * involved.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Bound to DeleteManyRequest, with fallback to this interface's members for unregistered types.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.DeleteManyRequest))]
public interface IDeleteManyRequest : IWebApiRequest
{
    /// <summary>
    /// Перечень объектов-идентификаторов
    /// </summary>
    List<IIdentifiableObject> Identifiers { get; set; }
}
