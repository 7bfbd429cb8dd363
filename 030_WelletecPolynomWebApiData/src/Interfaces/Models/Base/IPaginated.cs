/*
 * Carries paging metadata and derives navigation flags from it; serialization through the
 * interface uses the registered Paginated.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Paginated))]
public interface IPaginated
{
    int PageNumber { get; set; }
    int PageSize { get; set; }
    int TotalPages { get; set; }
    int TotalCount { get; set; }

    /// <summary>
    /// Example: PageNumber 1 of TotalPages 3 gives no previous page; PageNumber 3 of 3 gives one.
    /// </summary>
    bool HasPreviousPage => PageNumber > 1;
    /// <summary>
    /// Example: PageNumber 2 of 3 has a next page, 3 of 3 has none; with TotalPages 0, page 1 has
    /// neither neighbor.
    /// </summary>
    bool HasNextPage => PageNumber < TotalPages;
}
