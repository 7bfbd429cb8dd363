/*
 * Holds one page of items with the paging numbers derived from a total count. Pages are numbered
 * from 1.
 */
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Web.Api.Data.Base;

public class PaginatedList<T>
{
    public PaginatedList()
    {
        this.PageNumber = 0;
        this.PageSize = 0;
        this.TotalCount = 0;
        this.Items = new();
    }

    public PaginatedList(List<T> items, int totalCount, int pageNumber, int pageSize)
    {
        this.PageNumber = pageNumber;
        this.PageSize = pageSize;

        // With a page size of 0 or less, TotalPages stays 0 and HasNextPage is false. For example,
        // 25 items at size 10 give 3 pages, and page 3 has no next page.
        if (pageSize > 0)
        {
            this.TotalPages = (int)Math.Ceiling(totalCount / (double)pageSize);
        }

        this.TotalCount = totalCount;
        this.Items = items;
        // Page 1 or lower never has a previous page.
        this.HasPreviousPage = this.PageNumber > 1;
        this.HasNextPage = this.PageNumber < this.TotalPages;
    }

    public PaginatedList(List<T> items, int totalCount, int pageNumber, int pageSize, bool hasNextPage)
    {
        this.PageNumber = pageNumber;
        this.PageSize = pageSize;

        if (pageSize > 0)
        {
            this.TotalPages = (int)Math.Ceiling(totalCount / (double)pageSize);
        }

        this.TotalCount = totalCount;
        this.Items = items;
        this.HasPreviousPage = this.PageNumber > 1;
        // The next-page flag comes from the caller rather than from PageNumber < TotalPages.
        this.HasNextPage = hasNextPage;
    }
    public List<T> Items { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public int TotalPages { get; set; }

    public int TotalCount { get; set; }

    public bool HasPreviousPage { get; set; }

    public bool HasNextPage { get; set; }
}
