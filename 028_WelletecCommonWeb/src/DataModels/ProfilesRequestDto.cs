/*
 * Base of every profile request: the product, an optional user, and a path given as a list of
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfilesRequestDto
{
    [JsonPropertyName("productId")]
    public Guid ProductId { get; set; }
    /// <summary>
    /// Nullable, so a request may leave the user out.
    /// </summary>
    [JsonPropertyName("userId")]
    public Guid? UserId { get; set; }
    [JsonPropertyName("path")]
    public List<string> Path { get; set; } = new List<string>();
}
