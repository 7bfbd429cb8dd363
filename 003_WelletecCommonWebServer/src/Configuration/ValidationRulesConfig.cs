/*
 * Configuration record holding validation rules as string-to-string maps grouped by scope: global,
 * attribute, role, user, unit, post, product, product component and products kit. Each property
 * carries the same camelCase key for both System.Text.Json and Microsoft.Extensions.Configuration
 * binding, so one section can be read either way. Every map starts out empty, so an absent section
 * yields an empty dictionary rather than null.
 */
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration
{
    record ValidationRulesConfig
    {
        /// <summary>
        /// The JSON and configuration key names must be kept identical; changing only one would
        /// make the two binders read different sections.
        /// </summary>
        [JsonPropertyName("global")]
        [ConfigurationKeyName("global")]
        public Dictionary<string, string> Global { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("attribute")]
        [ConfigurationKeyName("attribute")]
        public Dictionary<string, string> Attribute { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("role")]
        [ConfigurationKeyName("role")]
        public Dictionary<string, string> Role { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("user")]
        [ConfigurationKeyName("user")]
        public Dictionary<string, string> User { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("unit")]
        [ConfigurationKeyName("unit")]
        public Dictionary<string, string> Unit { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("post")]
        [ConfigurationKeyName("post")]
        public Dictionary<string, string> Post { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("product")]
        [ConfigurationKeyName("product")]
        public Dictionary<string, string> Product { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("productComponent")]
        [ConfigurationKeyName("productComponent")]
        public Dictionary<string, string> ProductComponent { get; set; } = new Dictionary<string, string>();
        [JsonPropertyName("productsKit")]
        [ConfigurationKeyName("productsKit")]
        public Dictionary<string, string> ProductsKit { get; set; } = new Dictionary<string, string>();
    }
}
