/*
 * Describes the JSON body of the maintenance LDAP endpoints, with one camelCase property each for
 * controller, domain, user, password and the secure-connection flag.
 */
using System.Text.Json.Serialization;
using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Параметры запроса.
/// </summary>
[SwaggerExclude]
#pragma warning disable CS1591 // Отсутствует комментарий XML для открытого видимого типа или члена
public record LdapRequestDto
{
  /// <summary>
  /// Explicit names fix the JSON keys whatever naming policy the serializer uses; a key left out of
  /// the body keeps the empty-string default, which validation then reports as missing.
  /// </summary>
  [JsonPropertyName("controller")]
  public string Controller { get; set; } = string.Empty;

  [JsonPropertyName("domain")]
  public string Domain { get; set; } = string.Empty;

  [JsonPropertyName("user")]
  public string User { get; set; } = string.Empty;

  [JsonPropertyName("password")]
  public string Password { get; set; } = string.Empty;

  [JsonPropertyName("useSecureConnection")]
  public bool UseSecureConnection { get; set; }
}
