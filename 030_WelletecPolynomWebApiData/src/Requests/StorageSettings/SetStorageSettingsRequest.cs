using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StorageSettings;

namespace Welletec.Polynom.Web.Api.Data.Requests.StorageSettings;

/// <summary>
/// Запрос на установку настроек хранилища
/// </summary>
public class SetStorageSettingsRequest : ISetStorageSettingsRequest
{
    /// <inheritdoc />
    public Optional<CanDo> AllowDuplicateNames { get; set; }
}
