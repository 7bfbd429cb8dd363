/*
 * Fetches the table settings of one structure object, given by a single non-nullable identifier.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// GetTableSettingsRequest is the registered class. This interface has the same one-member shape as
/// IResetSettingsForUserRequest, and only the type tells them apart.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetTableSettingsRequest))]
public interface IGetTableSettingsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
}
