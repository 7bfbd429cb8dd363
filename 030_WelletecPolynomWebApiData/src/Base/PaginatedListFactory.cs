namespace Welletec.Polynom.Web.Api.Data.Base;

/// <summary>
/// Builds one page of a collection by walking it in order.
/// </summary>
public static class PaginatedListFactory
{
    public static PaginatedList<TOut> CreatePaginatedList<TIn, TOut>(
        this IReadOnlyCollection<TIn> source, int pageNumber, int pageSize, Func<TIn, TOut> map,
        CancellationToken cancellationToken)
    {
        // The total always covers the whole source, not just the page.
        var totalCount = source.Count();
        var items = new List<TOut>();
        if (pageNumber >= 1 && pageSize > 0)
        {
            // можно было бы и не считать index и не делать проверки, 
            // но нам в любом случае надо построить список item по всей коллекции 
            // потому что не факт, что к элементу по индексу можно обратиться без потери производительности

            var start = (pageNumber - 1) * pageSize;
            var end = start + pageSize;
            var index = -1;
            foreach (var item in source)
            {
                // Cancellation stops early and returns the items gathered so far without throwing.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                index++;
                if (start <= index)
                {
                    // Stops at the first index past the page so the rest is not enumerated.
                    if (end <= index)
                    {
                        break;
                    }
                    items.Add(map(item));
                }
            }
        }
        else
        {
            // A page number below 1 or a size of 0 or less returns everything as one page of the
            // full size.
            pageSize = totalCount;
            pageNumber = 1;
            foreach (var item in source)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                items.Add(map(item));
            }
        }

        return new PaginatedList<TOut>(items, totalCount, pageNumber, pageSize);
    }
}
