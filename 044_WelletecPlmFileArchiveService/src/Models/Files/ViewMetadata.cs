/*
 * View metadata: an extension plus a list of revisions, each naming a type, product, version and
 * revision number; both classes report the View object type.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Models.Files;

public class ViewMetadata : IFileMetadata
{
    [JsonPropertyName("extension")]
    public string Extension { get; init; }

    [JsonPropertyName("type")]
    public ObjectType Type => ObjectType.View;

    /// <summary>
    /// Starts as an empty list, so code can add revisions without a null check when none were set.
    /// </summary>
    [JsonPropertyName("revisions")]
    public List<RevisionMetadata> Revisions { get; init; } = new List<RevisionMetadata>();
}

public class RevisionMetadata
{
    [JsonPropertyName("typeName")]
    public string TypeName { get; init; }
    
    [JsonPropertyName("productName")]
    public string ProductName { get; init; }

    [JsonPropertyName("version")]
    public string Version { get; init; }
    
    [JsonPropertyName("revisionNumber")]
    public string RevisionNumber { get; init; }

    /// <summary>
    /// Fixed to View, like the enclosing view's Type, and never read from JSON.
    /// </summary>
    [JsonPropertyName("type")]
    public ObjectType Type => ObjectType.View;
}
