/*
 * Root settings object that nests the repository, authentication, security, synchronization and
 * integration sections beside a version, using keys shared by configuration binding and
 * System.Text.Json. The constructor fills each section with a default instance, so nested
 * properties can be read without null checks when a section is absent.
 */
using System.Text.Json.Serialization;
using Welletec.Common.Web.Converters;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

internal record ServerConfig
{
    /// <summary>
    /// Init-only and serialized through VersionInfoJsonConverter, so that converter decides its
    /// JSON form.
    /// </summary>
    [JsonPropertyName("version")]
    [ConfigurationKeyName("version")]
    [JsonConverter(typeof(VersionInfoJsonConverter))]
    public VersionInfo Version { get; init; }
    
    [JsonPropertyName("repository")]
    [ConfigurationKeyName("repository")]
    public RepositoryConfig Repository { get; set; }
    
    [JsonPropertyName("authentication")]
    [ConfigurationKeyName("authentication")]
    public AuthenticationConfig Authentication { get; set; }
    
    [JsonPropertyName("security")]
    [ConfigurationKeyName("security")]
    public SecurityConfig Security { get; set; }
    
    [JsonPropertyName("synchronization")]
    [ConfigurationKeyName("synchronization")]
    public SynchronizationConfig Synchronization { get; set; }
    
    [JsonPropertyName("integration")]
    [ConfigurationKeyName("integration")]
    public IntegrationConfig Integration { get; set; }

    public ServerConfig()
    {
        // Input that omits version keeps Versions.Current.
        Version = Versions.Current;
        Repository = new RepositoryConfig();
        Authentication = new AuthenticationConfig();
        Security = new SecurityConfig();
        Synchronization = new SynchronizationConfig();
        Integration = new IntegrationConfig();
    }
}
