/*
 * Holds the repository location; null! only silences nullability warnings, so Location stays null
 * until binding or JSON supplies it.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

internal record RepositoryConfig
{
    [JsonPropertyName("location")]
    [ConfigurationKeyName("location")]
    public string Location { get; set; } = null!;
}
