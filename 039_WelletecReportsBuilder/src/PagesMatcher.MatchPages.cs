namespace Welletec.Reports.Builder;

internal static partial class PagesMatcher
{
    /// <summary>
    /// Pairs new pages with old ones in order: each new page takes the old page found for it (or the
    /// pre-matched one); old pages skipped over on the way, and those left at the end, are deleted.
    /// </summary>
    private static List<MatchedPage> MatchPages(
        List<Page> pages,
        IReadOnlyList<PageEssentials> oldPages,
        Func<Page, IReadOnlyList<PageEssentials>, PageEssentials> findFunction,
        IReadOnlyDictionary<Page, PageEssentials> preMatchedPages)
    {
        var shuffler = new MatchedPagesShuffler();
        var remaining = oldPages.ToList();
        foreach (var page in pages)
        {
            var essentials = preMatchedPages.TryGetValue(page, out var preMatched) ? preMatched : findFunction(page, remaining);
            var index = essentials is null ? -1 : remaining.IndexOf(essentials);
            for (int i = 0; i < index; i++)
                shuffler.Add(null, remaining[i]);
            if (index >= 0)
                remaining.RemoveRange(0, index + 1);
            shuffler.Add(page, essentials);
        }

        foreach (var essentials in remaining)
            shuffler.Add(null, essentials);

        return shuffler.MatchedPages;
    }
}
