/*
 * Request to attach several objects to one owner: Owner names the target, and Items lists every
 * object to add.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Bound to AddManyToRequest; an unregistered implementation serializes with only these members
/// rather than throwing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.AddManyToRequest))]
public interface IAddManyToRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец.
    /// </summary>
    IIdentifiableObject Owner { get; set; }

    /// <summary>
    /// Добавляемые элементы.
    /// </summary>
    List<IIdentifiableObject> Items { get; set; }
}
