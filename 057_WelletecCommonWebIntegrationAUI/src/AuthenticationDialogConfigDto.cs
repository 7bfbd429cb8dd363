/*
 * Record with two string settings serialized under camelCase JSON names; each defaults to empty,
 * never null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Integration.AUI;

internal record AuthenticationDialogConfigDto
{		
	[JsonPropertyName("productsKitId")] public string ProductsKitId { get; set; } = string.Empty;	
	[JsonPropertyName("userName")] public string UserName { get; set; } = string.Empty;	
}
