/*
 * Reports a favorites import: messages plus total and imported counts for groups and for elements.
 * ImportMessages starts empty, not null.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Favorites;

public class ImportFavoritesResponse
{
    public List<string> ImportMessages { get; set; } = [];

    public int TotalGroups { get; set; }

    public int GroupsImported { get; set; }

    public int TotalElements { get; set; }

    public int ElementsImported { get; set; }
}
