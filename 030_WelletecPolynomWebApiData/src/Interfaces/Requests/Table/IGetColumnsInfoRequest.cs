/*
 * Asks for column information for one group, identified by a single non-nullable identifiable
 * object.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// GetColumnsInfoRequest is the registered implementation. An unregistered implementation is
/// serialized with just the Group member rather than throwing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetColumnsInfoRequest))]
public interface IGetColumnsInfoRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор группы
    /// </summary>
    IIdentifiableObject Group { get; set; }
}
