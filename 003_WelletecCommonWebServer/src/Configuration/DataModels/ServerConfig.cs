/*
 * Groups the repository, authentication, security and synchronization sections into one record
 * that configuration or JSON fills by key, and exposes them to IServerConfig consumers as
 * interfaces.
 */
using Microsoft.Extensions.Configuration;

using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Конфигурация сервера.
/// </summary>
internal record ServerConfig : IServerConfig
{
    /// <summary>
    /// Each section is created up front, so an absent key leaves a default instance instead of
    /// null.
    /// </summary>
    [JsonPropertyName("repository")]
    [ConfigurationKeyName("repository")]
    public RepositoryConfig Repository { get; set; } = new();
    [JsonPropertyName("authentication")]
    [ConfigurationKeyName("authentication")]
    public AuthenticationConfig Authentication { get; set; } = new();
    [JsonPropertyName("security")]
    [ConfigurationKeyName("security")]
    public SecurityConfig Security { get; set; } = new();
    [JsonPropertyName("synchronization")]
    [ConfigurationKeyName("synchronization")]
    public SynchronizationConfig Synchronization { get; set; } = new();

    /// <summary>
    /// Explicit interface members return these same concrete instances, typed by their interfaces.
    /// </summary>
    IRepositoryConfig IServerConfig.Repository => Repository;
    IAuthenticationConfig IServerConfig.Authentication => Authentication;
    ISecurityConfig IServerConfig.Security => Security;
    ISynchronizationConfig IServerConfig.Synchronization => Synchronization;
}
