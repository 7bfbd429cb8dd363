/*
 * Holds password policy settings; configuration binding and JSON deserialization fill it through
 * the same camelCase key on each property.
 */
using Welletec.Common.Web.DataModels;
using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration;

internal record PasswordsConfig
{
/// <summary>
/// Each attribute pair keeps the JSON key and the configuration key identical, so both must change
/// together.
/// </summary>
[JsonPropertyName("minimumLength")]
[ConfigurationKeyName("minimumLength")]
public uint MinimumLength { get; set; }

[JsonPropertyName("validityPeriod")]
[ConfigurationKeyName("validityPeriod")]
public uint ValidityPeriod { get; set; }

[JsonPropertyName("historyLength")]
[ConfigurationKeyName("historyLength")]
public uint HistoryLength { get; set; }

[JsonPropertyName("minChangedChars")]
[ConfigurationKeyName("minChangedChars")]
public uint MinChangedChars { get; set; }

/// <summary>
/// Unlike the four unsigned counts, this uses a data-model type.
/// </summary>
[JsonPropertyName("requiredChars")]
[ConfigurationKeyName("requiredChars")]
public PasswordCharsCategories RequiredChars { get; set; }
}
