/*
 * One node of an imported favorites tree: a name, a guid string and child nodes; InnerNodes is
 * null unless assigned.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Favorites;

public class ImportFavoriteNodeItem
{
    public string Name { get; set; }

    public string Guid { get; set; }

    public List<ImportFavoriteNodeItem> InnerNodes { get; set; }
}
