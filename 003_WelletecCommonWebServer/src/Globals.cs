/*
 * Holds shared server constants and settings: metadata keys, a queue name, upload folder paths,
 * validation regexes, the JSON serializer options used for responses, logs and configuration
 * files, the actions that count as synchronizable changes, and a path lookup from environment
 * variables.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Configuration;

namespace Welletec.Common.Web.Server;

internal static class Globals
{
    public const string LAST_CHANGE_METADATA_KEY = "LastChangeTimestamp";
    public const string PRODUCTS_KITS_METADATA_KEY = "ProductsKitsTimestamp";
    public const string SYNCHRONIZATION_ERRORS_QUEUE_NAME = "2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors";

    public static readonly FileInfo ProductDataDirectory = new(Path.Combine(AppContext.BaseDirectory, "Upload", "Products", "Data"));
    public static readonly FileInfo ProductLogsDirectory = new(Path.Combine(AppContext.BaseDirectory, "Upload", "Products", "Logs"));
    /// <summary>
    /// Matches 32 hex digits, optionally followed by a hyphen and another 32 hex digits, and then
    /// optionally by "-Reporting", ignoring case. The errors queue name above does not match
    /// because of its middle segment.
    /// </summary>
    public static readonly Regex SynchronizationQueueNameRegex = new(@"^[0-9a-f]{32}(-[0-9a-f]{32})?(-Reporting)?$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);
    /// <summary>
    /// Requires one or more characters, each a letter, a decimal digit, whitespace or one of the
    /// listed symbols, so an empty string fails.
    /// </summary>
    public static readonly Regex NameRegex = new(@"^[\p{L}\p{Nd}\s\-/_;:!?*+&%$@#№()<>\[\]«»'’]+$", RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);
    public static readonly string[] SupportedCultures = [];
    /// <summary>
    /// Relaxed escaping leaves non-ASCII text such as Cyrillic unescaped in output. Property names
    /// and dictionary keys are written in camelCase and matched case-insensitively on read.
    /// </summary>
    public static readonly JsonSerializerOptions DefaultJsonSerializerOptions = new()
    {
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        DictionaryKeyPolicy = JsonNamingPolicy.CamelCase
    };
    /// <summary>
    /// Copies every default setting and only adds indented output.
    /// </summary>
    public static readonly JsonSerializerOptions ConfigJsonSerializerOptions = new(DefaultJsonSerializerOptions) { WriteIndented = true };

    /// <summary>
    /// RepositoryExtensions.GetTimestamp filters the actions log by exactly this list.
    /// </summary>
    public static readonly IReadOnlyList<ActionType> SynchronizableActions =
    [
        // The organization changes that SynchronizationMiddleware has a "<Action>Handler" for.
        ActionType.ChangePassword,
        ActionType.AddUser, ActionType.UpdateUser, ActionType.DeleteUser, ActionType.UpdateUserPassword, ActionType.UpdateUserPhoto,
        ActionType.UpdateUserStatus, ActionType.UpdateUserAttributes, ActionType.LinkUserWithRole, ActionType.UnlinkUserWithRole, ActionType.UpdateUserPrimaryPost,

        ActionType.AddRole, ActionType.UpdateRole, ActionType.DeleteRole, ActionType.SetRoleAttributes,

        ActionType.AddAttribute, ActionType.UpdateAttribute, ActionType.DeleteAttribute,

        ActionType.AddUnit, ActionType.UpdateUnit, ActionType.DeleteUnit, ActionType.MoveUnit, ActionType.CopyUnit, ActionType.SetUnitAttributes,

        ActionType.AddUnitPost, ActionType.UpdateUnitPost, ActionType.DeleteUnitPost, ActionType.MoveUnitPost, ActionType.CopyUnitPost, ActionType.SetPostAttributes,
        ActionType.LinkUserWithPost, ActionType.UnlinkUserWithPost, ActionType.LinkPostWithRole, ActionType.UnlinkPostWithRole,
        ActionType.LinkPostWithDeputyPost, ActionType.UnlinkPostWithDeputyPost
    ];

    /// <summary>
    /// Prefers the machine-level variable and falls back to the process-level one when that is null
    /// or empty. It returns an empty string rather than null when neither variable is set.
    /// </summary>
    public static string? GetCodPath()
    {
        string? value = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);

        if (string.IsNullOrEmpty(value))
        {
            value = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
        }

        return value ?? string.Empty;
    }
}
