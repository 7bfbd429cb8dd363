/*
 * Holds storage-level settings to change. Its one member is an Optional<CanDo>, so the setting is
 * carried as a CanDo value rather than a bool.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.StorageSettings;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StorageSettings;

/// <summary>
/// Any setting added here must also be implemented by SetStorageSettingsRequest, the registered
/// class, which is written without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetStorageSettingsRequest))]
public interface ISetStorageSettingsRequest : IWebApiRequest
{
    /// <summary>
    /// Разрешение на дублирующиеся имена в структуре
    /// </summary>
    Optional<CanDo> AllowDuplicateNames { get; set; }
}
