using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Конфигурационные данные, относящиеся к интеграции.
/// </summary>
internal record IntegrationConfig
{
    /// <summary>
    /// Конфигурационные данные протокола LDAP.
    /// </summary>
    [JsonPropertyName("ldap")]
    [ConfigurationKeyName("ldap")]
    public LdapConfig Ldap { get; set; } = new ();
}
