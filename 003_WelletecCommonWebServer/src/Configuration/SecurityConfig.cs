/*
 * Groups login limits, superuser credentials and nested validation-rule and password settings,
 * each read from configuration or JSON under the same camelCase key.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

internal record SecurityConfig
{
    /// <summary>
    /// Unsigned, so a negative limit cannot be held; an absent key leaves 0, as it does for
    /// maximumInactivityDays.
    /// </summary>
    [JsonPropertyName("maximumFaultLoginAttempts")]
    [ConfigurationKeyName("maximumFaultLoginAttempts")]
    public uint MaximumFaultLoginAttempts { get; set; }
    
    [JsonPropertyName("maximumInactivityDays")]
    [ConfigurationKeyName("maximumInactivityDays")]
    public uint MaximumInactivityDays { get; set; }
    
    [JsonPropertyName("superUser")]
    [ConfigurationKeyName("superUser")]
    public string SuperUser { get; set; } = string.Empty;
    
    [JsonPropertyName("superUserPassword")]
    [ConfigurationKeyName("superUserPassword")]
    public string SuperUserPassword { get; set; } = string.Empty;
    
    [JsonPropertyName("validationRules")]
    [ConfigurationKeyName("validationRules")]
    public ValidationRulesConfig ValidationRules { get; set; }
    
    [JsonPropertyName("passwords")]
    [ConfigurationKeyName("passwords")]
    public PasswordsConfig Passwords { get; set; }

    public SecurityConfig()
    {
        // Both nested objects are created up front so they are non-null even when the input lacks
        // those sections.
        ValidationRules = new ValidationRulesConfig();
        Passwords = new PasswordsConfig();
    }
}
