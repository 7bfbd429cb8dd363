using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Параметры ограничений на пароли.
/// </summary>
[SwaggerExclude]
public record PasswordsConfigDto
{
    /// <summary>
    /// Минимальная длина пароля.
    /// </summary>
    [JsonPropertyName("minimumLength")]
    public uint MinimumLength { get; set; }

    /// <summary>
    /// Срок действия пароля, в днях.
    /// </summary>
    [JsonPropertyName("validityPeriod")]
    public uint ValidityPeriod { get; set; }

    /// <summary>
    /// Количество старых паролей, которые запрещено менять.
    /// </summary>
    [JsonPropertyName("historyLength")]
    public uint HistoryLength { get; set; }

    /// <summary>
    /// Сколько символов должно быть изменено в процессе смены пароля? (Расстояние Левенштейна между старым и новым паролями).
    /// </summary>
    [JsonPropertyName("minChangedChars")]
    public uint MinChangedChars { get; set; }

    /// <summary>
    /// Какие разновиды печатных символов в том или ином порядке должны содержаться в пароле?
    /// </summary>
    [JsonPropertyName("requiredChars")]
    public PasswordCharsCategories RequiredChars { get; set; }
}
