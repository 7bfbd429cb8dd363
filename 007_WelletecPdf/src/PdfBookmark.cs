/*
 * Defines a public bookmark tree node with a title, a page number that defaults to 1 and child
 * bookmarks, each bound to a camelCase JSON property name.
 */
using System.Collections.Generic;

using System.Text.Json.Serialization;

namespace Welletec.Pdf;

public class PdfBookmark
{
    [JsonPropertyName("title")]
    public string Title { get; set; } = string.Empty;

    [JsonPropertyName("pageNumber")]
    public int PageNumber { get; set; } = 1;

    [JsonPropertyName("children")]
    public List<PdfBookmark> Children { get; set; } = [];
}
