/*
 * Record pairing a required-by-default product id with an optional user id for JSON.
 */
using System;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfileDto
{
	/// <summary>
	/// A missing productId deserializes as Guid.Empty, while a missing userId stays null.
	/// </summary>
	[JsonPropertyName("productId")]
	public Guid ProductId { get; set; } = Guid.Empty;
	[JsonPropertyName("userId")] 
	public Guid? UserId { get; set; }
}
