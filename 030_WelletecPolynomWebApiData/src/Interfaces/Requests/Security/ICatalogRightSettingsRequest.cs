/*
 * Holds the access-rights settings for one catalog: a required catalog identifier paired with an
 * optional structure-right mask.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// CatalogIdentifier is declared non-nullable and Right nullable, so under nullable analysis only
/// the mask may be absent. CatalogRightSettingsRequest is serialized with its own properties and no
/// discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CatalogRightSettingsRequest))]
public interface ICatalogRightSettingsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор справочника
    /// </summary>
    IIdentifiableObject CatalogIdentifier { get; set; }
    /// <summary>
    /// Маска прав доступа
    /// </summary>
    IStructureRight? Right { get; set; }
}
