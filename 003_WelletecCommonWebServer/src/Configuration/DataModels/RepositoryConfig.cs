/*
 * Holds the repository root location, read from configuration or JSON under the key "location",
 * and exposes it through IRepositoryConfig.
 */
using System.Text.Json.Serialization;

using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

internal record RepositoryConfig : IRepositoryConfig
{
    /// <inheritdoc />
    [JsonPropertyName("location")]
    [ConfigurationKeyName("location")]
    public string Location { get; set; }
}
