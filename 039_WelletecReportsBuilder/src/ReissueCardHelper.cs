/*
 * Decides, from page match results and the essentials saved with the previous issue, which old
 * pages count as banned and whether the whole set counts as reissued. It reads the previous
 * essentials through the owning ReportBuilder's TechEngineeringChangesExtension and the templates
 * through ReportBuilder.Templates.
 */
namespace Welletec.Reports.Builder;

using System.Collections.Generic;
using System.Linq;

internal class ReissueCardHelper
{
    private readonly ReportBuilder _ReportBuilder;

    public ReissueCardHelper(ReportBuilder reportBuilder)
    {
        _ReportBuilder = reportBuilder;
    }

    /// <summary>
    /// Banned pages are the essentials of Deleted matches that do not come from inactive old pages,
    /// united with the pages related to previously banned ones, minus the pages related to them
    /// through inactive old pages.
    /// </summary>
    public IEnumerable<IPageEssentials> GetBannedPages(IReadOnlyList<MatchedPage> matchedPages)
    {
        var prevBannedPages = _ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials.BannedPages;
        var prevChangedPages = matchedPages.Where(item => item.Essentials?.IsActive == false).ToList();

        var prevAutoBannedPages = DocumentBuilderHelper.GetRelatedPages(matchedPages, prevBannedPages);
        var prevAutoChangedPages = DocumentBuilderHelper.GetRelatedPages(prevChangedPages, prevBannedPages);

        var result = matchedPages.Where(item => item.Status == PageStatus.Deleted).Except(prevChangedPages).Select(item => item.Essentials).Union(prevAutoBannedPages.Except(prevAutoChangedPages));

        return result.Distinct();
    }

    /// <summary>
    /// The checks run in order. An active changing with no previous pages means reissued, and no
    /// matches or no previous pages means not reissued. Otherwise the set is reissued when every
    /// surviving matched old page is inactive or uses an auto-reissue template, or when no match is
    /// Changed. If all matches are Added or Deleted, the first filter is empty and the result is
    /// true.
    /// </summary>
    public bool IsAllPagesReissued(IReadOnlyList<MatchedPage> matchedPages)
    {
        var prevEssentials = _ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials;
        var activeChanging = DocumentBuilderHelper.GetActiveChanging(_ReportBuilder.DataSource.ObjectsTree);

        if (activeChanging is not null && !prevEssentials.Pages.Any())
        {
            return true;
        }

        if (!matchedPages.Any() || !prevEssentials.Pages.Any())
        {
            return false;
        }

        if (matchedPages.Where(item => item.Essentials is not null && item.Status != PageStatus.Deleted)
            .All(item => item.Essentials?.IsActive == false || IsAutoReissued(item.Essentials)))
        {
            return true;
        }

        if (matchedPages.All(item => item.Status is PageStatus.Unchanged or PageStatus.Added or PageStatus.Deleted))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when the page's template exists and its description's Type attribute equals the
    /// fixed marker compared here.
    /// </summary>
    private bool IsAutoReissued(IPageEssentials pageEssentials)
    {
        var template = GetTemplate(pageEssentials);
        if (template is not null)
        {
            return template.Description.Attributes["Type"]?.Value as string == "ЛР";
        }

        return false;
    }

    private Document GetTemplate(IPageEssentials essentials)
    {
        // Takes the first template that matches by id or by name in list order, so a name match
        // earlier in the list wins over an id match later.
        return _ReportBuilder.Templates.FirstOrDefault(item => item.Id == essentials.TemplateId || item.Description.Name == essentials.TemplateName);
    }
}
