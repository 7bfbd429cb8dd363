/*
 * Describes one attribute mapping within the LDAP users settings, keyed the same way for JSON and
 * configuration binding. Every field is a plain string defaulting to empty, so an entry that gives
 * only name binds its other fields as empty strings, not null.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration
{
    internal record LdapEntryAttribute
    {
        [JsonPropertyName("name")]
        [ConfigurationKeyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("destinationName")]
        [ConfigurationKeyName("destinationName")]
        public string DestinationName { get; set; } = string.Empty;

        [JsonPropertyName("transformationRule")]
        [ConfigurationKeyName("transformationRule")]
        public string TransformationRule { get; set; } = string.Empty;

        [JsonPropertyName("valueType")]
        [ConfigurationKeyName("valueType")]
        public string ValueType { get; set; } = string.Empty;
    }
}
