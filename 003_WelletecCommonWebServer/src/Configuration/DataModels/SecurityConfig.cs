/*
 * Carries the password-length, failed-login and inactivity limits plus super-user credentials,
 * filled by the configuration binder or System.Text.Json under the same camelCase keys.
 */
using System.Text.Json.Serialization;

using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

internal record SecurityConfig : ISecurityConfig
{
    /// <inheritdoc />
    [JsonPropertyName("minimumPasswordLength")]
    [ConfigurationKeyName("minimumPasswordLength")]
    public uint MinimumPasswordLength { get; set; }
    /// <inheritdoc />
    [JsonPropertyName("maximumFaultLoginAttempts")]
    [ConfigurationKeyName("maximumFaultLoginAttempts")]
    public uint MaximumFaultLoginAttempts { get; set; }
    /// <inheritdoc />
    [JsonPropertyName("maximumInactivityDays")]
    [ConfigurationKeyName("maximumInactivityDays")]
    public uint MaximumInactivityDays { get; set; }

    [JsonPropertyName("superUser")]
    [ConfigurationKeyName("superUser")]
    public string SuperUser { get; set; }

    [JsonPropertyName("superUserPassword")]
    [ConfigurationKeyName("superUserPassword")]
    public string SuperUserPassword { get; set; }

    /// <summary>
    /// The two strings start empty rather than null, so a section without superUser or
    /// superUserPassword still yields non-null values, while the numeric limits stay at zero.
    /// </summary>
    public SecurityConfig()
    {
        SuperUser = string.Empty;
        SuperUserPassword = string.Empty;
    }
}
