/*
 * Pairs pages of newly built report documents with the essentials of previously issued pages, and
 * labels each pair Added, Deleted, Changed or Unchanged. The public entry points choose the lookup
 * used to find an old page for a new one: template and data object with a hash or used-object
 * check, the skv_no attribute, or the page_no attribute. Match first aligns each report with a
 * group of old pages, walking the groups strictly forward. It emits skipped or leftover groups as
 * deletions and hands each aligned pair to MatchPages with the chosen lookup. GetStatus picks the
 * label from presence, IsActive and hash equality.
 */
using Welletec.Extensions;

namespace Welletec.Reports.Builder;

using System;
using System.Collections.Generic;
using System.Linq;

internal static partial class PagesMatcher
{
    /// <summary>
    /// Only this entry point forwards caller-supplied pre-matched pairs, and Match narrows them to
    /// each report's own pages before matching.
    /// </summary>
    public static List<MatchedPage> MatchByDefault(
        IReadOnlyCollection<Document> reports,
        IReadOnlyList<PageEssentials> oldPages,
        IReadOnlyDictionary<Page, PageEssentials> preMatchedPages) =>
        Match(reports, oldPages, FindEssentialsByDefault, preMatchedPages);

    /// <summary>
    /// Skips report-to-group alignment: the pages of every report are flattened into one list and
    /// matched against all old pages at once, so a page may pair with an old page from any report.
    /// </summary>
    public static List<MatchedPage> MatchByPageThroughNumber(IReadOnlyCollection<Document> reports, IReadOnlyList<PageEssentials> oldPages) =>
        MatchPages(reports.SelectMany(item => item.Pages).ToList(), oldPages, FindEssentialsByPageThroughNumber, new Dictionary<Page, PageEssentials>());

    /// <summary>
    /// Aligns reports with old groups as MatchByDefault does, but pairs pages by equal page_no text
    /// and passes no pre-matched pairs.
    /// </summary>
    public static List<MatchedPage> MatchByPageNumber(IReadOnlyCollection<Document> reports, IReadOnlyList<PageEssentials> oldPages) =>
        Match(reports, oldPages, FindEssentialsByPageNumber, new Dictionary<Page, PageEssentials>());

    /// <summary>
    /// True when the page's data source id equals the old page's main object id, and either the
    /// TemplateId attribute equals the old template id in "N" form or the template names match, all
    /// compared ignoring case; a null on either side gives false.
    /// </summary>
    public static bool IsMatchedByTemplateAndId(Page page, IPageEssentials oldPage)
    {
        if (page is null || oldPage is null)
        {
            return false;
        }

        var dataSourceId = page.Attributes.GetDataSourceId();
        var templateId = (string)page.Attributes["TemplateId"].Value;
        var templateName = (string)page.Attributes["TemplateName"].Value;

        var essentialsMainObjectId = oldPage.MainObjectId;
        var essentialsTemplateId = oldPage.TemplateId.ToString("N");
        var essentialsTemplateName = oldPage.TemplateName;

        return dataSourceId.Equals(essentialsMainObjectId, StringComparison.InvariantCultureIgnoreCase) &&
               (templateId.Equals(essentialsTemplateId, StringComparison.InvariantCultureIgnoreCase) ||
                templateName.Equals(essentialsTemplateName, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Applies the same rule to two sets of essentials, but template ids are compared as values
    /// rather than as text; the same reference, including two nulls, counts as a match.
    /// </summary>
    public static bool IsMatchedByTemplateAndId(IPageEssentials firstPage, IPageEssentials secondPage)
    {
        if (ReferenceEquals(firstPage, secondPage))
        {
            return true;
        }

        if (firstPage is null || secondPage is null)
        {
            return false;
        }

        if (firstPage.MainObjectId.Equals(secondPage.MainObjectId, StringComparison.InvariantCultureIgnoreCase))
        {
            return firstPage.TemplateId.Equals(secondPage.TemplateId) ||
                   firstPage.TemplateName.Equals(secondPage.TemplateName, StringComparison.InvariantCultureIgnoreCase);
        }

        return false;
    }

    private static List<MatchedPage> Match(
        IReadOnlyCollection<Document> reports,
        IReadOnlyList<PageEssentials> oldPages,
        Func<Page, IReadOnlyList<PageEssentials>, PageEssentials> findFunction,
        IReadOnlyDictionary<Page, PageEssentials> preMatchedPages)
    {
        var result = new List<MatchedPage>();
        if (!reports.Any())
        {
            return result;
        }

        var oldReportsPages = GroupPagesToReports(oldPages);
        var previousOldPageIndex = -1;

        foreach (var report in reports)
        {
            // Only groups after the last one used are searched, so alignment follows document
            // order; a report whose matching group lies before that point gets no old pages.
            var nextOldReportPages = oldReportsPages.Skip(previousOldPageIndex + 1)
                .FirstOrDefault(item => DocumentHasTemplateAndDataObjectAsPageOfGroup(report, item));
            if (nextOldReportPages is null)
            {
                // When no group is found, every page of the report is reported as Added.
                result.AddRange(report.Pages.Select(item => CreateMatchedPage(item, null)));
                continue;
            }

            var currentOldPageIndex = oldReportsPages.IndexOf(nextOldReportPages);
            // Groups passed over between the previous and the found one are reported as Deleted.
            // Example: with groups G0, G1, G2 and a single report matching G1, G0 comes out
            // deleted, the report's pages are matched with G1, and the trailing loop emits G2 as
            // deleted.
            for (var index = previousOldPageIndex + 1; index < currentOldPageIndex; index++)
            {
                result.AddRange(oldReportsPages[index].Select(item => CreateMatchedPage(null, item)));
            }

            previousOldPageIndex = currentOldPageIndex;

            // Keeps only the pre-matched pairs whose key page belongs to this report.
            var localPreMatchedPages =
                preMatchedPages.Where(item => report.Pages.Contains(item.Key)).ToDictionary(item => item.Key, item => item.Value);
            var matchedPages = MatchPages(report.Pages.ToList(), nextOldReportPages, findFunction, localPreMatchedPages);
            result.AddRange(matchedPages);
        }

        // Groups after the last aligned one had no report, so they are emitted as Deleted.
        for (var index = previousOldPageIndex + 1; index < oldReportsPages.Count; index++)
        {
            result.AddRange(oldReportsPages[index].Select(item => CreateMatchedPage(null, item)));
        }

        return result;

        // Splits the flat old-page list into reports: each entry with Index 0 opens a new group
        // and the entries after it join that group, so the input must be in report order; entries
        // before the first Index 0 belong to no group.
        static IReadOnlyList<List<PageEssentials>> GroupPagesToReports(IReadOnlyList<PageEssentials> pagesEssentials)
        {
            var groups = new List<List<PageEssentials>>();
            var currentGroup = new List<PageEssentials>();
            foreach (var pageEssentials in pagesEssentials)
            {
                if (pageEssentials.Index == 0)
                {
                    currentGroup = new List<PageEssentials>();
                    groups.Add(currentGroup);
                }

                currentGroup.Add(pageEssentials);
            }

            return groups;
        }
    }

    /// <summary>
    /// Starts with the first old page that matches by template and data object, and returns an
    /// inactive match as is. For an active match it searches all old pages again by main object id:
    /// first it prefers an equal hash, then an overlap between the source object ids used by the
    /// page's elements and those of the old page. A page that uses no source objects matches only
    /// an old page that uses none. This second search may return null, or an old page with another
    /// template.
    /// </summary>
    private static PageEssentials FindEssentialsByDefault(Page page, IReadOnlyCollection<PageEssentials> pagesEssentials)
    {
        var essentials = pagesEssentials.FirstOrDefault(item => IsMatchedByTemplateAndId(page, item));
        if (essentials is not null && essentials.IsActive)
        {
            essentials = pagesEssentials.FirstOrDefault(oldpage => page.Attributes.GetDataSourceId().Equals(oldpage.MainObjectId) && IsHashEquals(page, oldpage));
            essentials ??= pagesEssentials.FirstOrDefault(oldpage =>
            {
                if (!page.Attributes.GetDataSourceId().Equals(oldpage.MainObjectId))
                {
                    return false;
                }

                var pageUsedObjectIds = page.Elements.SelectMany(item => item.Attributes.GetUsedSourceObjectIds()).Distinct().ToList();

                return pageUsedObjectIds.Any()
                    ? pageUsedObjectIds.Intersect(oldpage.UsedObjectsSourceIds).Any()
                    : !oldpage.UsedObjectsSourceIds.Any();
            });
        }

        return essentials;
    }

    /// <summary>
    /// Returns the first old page whose PageThroughNumber equals the page's skv_no attribute, or
    /// null when that attribute is absent or not a string.
    /// </summary>
    private static PageEssentials FindEssentialsByPageThroughNumber(Page page, IReadOnlyCollection<PageEssentials> pagesEssentials)
    {
        var throughPageNumber = page.Attributes["skv_no"]?.Value;
        if (throughPageNumber is string pageThroughNumber)
        {
            return pagesEssentials.FirstOrDefault(item => item.PageThroughNumber == pageThroughNumber);
        }

        return null;
    }

    /// <summary>
    /// Same as the through-number lookup, but compares the page_no attribute with PageNumber.
    /// </summary>
    private static PageEssentials FindEssentialsByPageNumber(Page page, IReadOnlyCollection<PageEssentials> pagesEssentials)
    {
        var pageNumberAttributeValue = page.Attributes["page_no"]?.Value;
        if (pageNumberAttributeValue is string pageNumber)
        {
            return pagesEssentials.FirstOrDefault(item => item.PageNumber == pageNumber);
        }

        return null;
    }

    private static MatchedPage CreateMatchedPage(Page page, PageEssentials pageEssentials)
    {
        var pageStatus = GetStatus(page, pageEssentials);
        return new MatchedPage
        {
            Page = page,
            Essentials = pageEssentials,
            Status = pageStatus
        };
    }

    /// <summary>
    /// The checks run in order, so a null page is Deleted even when the essentials are null too,
    /// and an inactive old page is always Changed whatever its hash.
    /// </summary>
    private static PageStatus GetStatus(Page page, PageEssentials pageEssentials)
    {
        if (page is null)
        {
            return PageStatus.Deleted;
        }

        if (pageEssentials is null)
        {
            return PageStatus.Added;
        }

        if (!pageEssentials.IsActive || !IsHashEquals(page, pageEssentials))
        {
            return PageStatus.Changed;
        }

        return PageStatus.Unchanged;
    }

    /// <summary>
    /// Hashes of equal length are compared element by element; when the lengths differ, the page
    /// hash is recomputed with HashCalculator.Calculate(page, 1) and that result is compared with
    /// the stored hash instead.
    /// </summary>
    private static bool IsHashEquals(Page page, PageEssentials pageEssentials)
    {
        var pageHash = page.Attributes.GetHash();
        var pageEssentialsHash = pageEssentials.Hash;
        if (pageHash.Length == pageEssentialsHash.Length)
        {
            return pageHash.SequenceEqual(pageEssentialsHash);
        }

        return HashCalculator.Calculate(page, 1).SequenceEqual(pageEssentialsHash);
    }

    /// <summary>
    /// A report belongs to an old group if any of its pages shares a template id and data object
    /// with any page of the group.
    /// </summary>
    private static bool DocumentHasTemplateAndDataObjectAsPageOfGroup(Document report, List<PageEssentials> oldReportPages)
    {
        return report.Pages.Any(reportPage => oldReportPages.Any(oldPage => IsPageMatchedByTemplateIdAndDataObject(reportPage, oldPage)));
    }

    /// <summary>
    /// Unlike IsMatchedByTemplateAndId, both checks here are case-sensitive and the template name
    /// is ignored; the TemplateId attribute value must equal the id's "N" text exactly.
    /// </summary>
    private static bool IsPageMatchedByTemplateIdAndDataObject(Page page, PageEssentials oldpage)
    {
        return ((object)page.Attributes["TemplateId"].Value).Equals(oldpage.TemplateId.ToString("N")) &&
               page.Attributes.GetDataSourceId().Equals(oldpage.MainObjectId);
    }

    /// <summary>
    /// Builds a match list step by step from a sequence of page and essentials pairs, merging an
    /// addition and a deletion of the same template and data object into one Changed entry.
    /// </summary>
    private sealed class MatchedPagesShuffler
    {
        public MatchedPagesShuffler()
        {
            MatchedPages = new List<MatchedPage>();
        }

        public List<MatchedPage> MatchedPages { get; }

        public void Add(Page page, PageEssentials essentials)
        {
            if (page is not null && essentials is not null)
            {
                var matchedPage = PagesMatcher.CreateMatchedPage(page, essentials);
                MatchedPages.Add(matchedPage);
            }
            else if (page is null)
            {
                // For a deleted old page, looks at the run of trailing Added entries that match
                // it; if there is one, the first entry of that run becomes Changed with these
                // essentials and no separate Deleted entry is added. Passing two nulls also lands
                // here and adds an entry that GetStatus labels Deleted.
                var activeChanging = MatchedPages
                    .AsEnumerable()
                    .Reverse()
                    .TakeWhile(item => item.Status == PageStatus.Added && IsMatchedByTemplateAndId(item.Page, essentials)).Reverse()
                    .ToList();
                if (!activeChanging.Any())
                {
                    var matchedPage = PagesMatcher.CreateMatchedPage(null, essentials);
                    MatchedPages.Add(matchedPage);
                }
                else
                {
                    var matchedPage = activeChanging[0];
                    matchedPage.Status = PageStatus.Changed;
                    matchedPage.Essentials = essentials;
                }
            }
            else
            {
                // Mirror case for a new page: the first of the trailing Deleted entries that match
                // the page becomes Changed and takes the page.
                var bannedPage = MatchedPages
                    .AsEnumerable()
                    .Reverse()
                    .TakeWhile(item => item.Status == PageStatus.Deleted && IsMatchedByTemplateAndId(page, item.Essentials)).Reverse()
                    .ToList();
                if (!bannedPage.Any())
                {
                    var matchedPage = PagesMatcher.CreateMatchedPage(page, null);
                    MatchedPages.Add(matchedPage);
                }
                else
                {
                    var matchedPage = bannedPage[0];
                    matchedPage.Status = PageStatus.Changed;
                    matchedPage.Page = page;
                }
            }
        }
    }
}
