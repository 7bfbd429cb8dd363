using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

public class Paginated : IPaginated
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int TotalPages { get; set; }
    public int TotalCount { get; set; }
}

/// <summary>
/// One page of items with the page numbers; TotalPages is counted from TotalCount and PageSize.
/// </summary>
public class PaginatedList<T> : Paginated, IPaginatedList<T>
{
    public PaginatedList()
    {
        Items = new();
    }

    public PaginatedList(List<T> items, int totalCount, int pageNumber, int pageSize)
    {
        PageNumber = pageNumber;
        PageSize = pageSize;
        TotalPages = pageSize > 0 ? (int)Math.Ceiling(totalCount / (double)pageSize) : 0;
        TotalCount = totalCount;
        Items = items;
    }

    public List<T> Items { get; set; }
}
