/*
 * Marks one classifiable object in a duplicate search result with two flags: whether it is the
 * original and whether it is checked. The interface does not limit how many items may hold either
 * flag.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.SearchDuplicateItem))]
public interface ISearchDuplicateItem: IClassifiableObject
{
    public bool IsOriginal { get; set; }
    public bool IsChecked { get; set; }
}
