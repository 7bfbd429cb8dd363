/*
 * Produces the change-tracking data for a build from the builder's matched pages. GatherEssentials
 * snapshots the build parameters, the essentials of each matched page that has a Page, and the
 * banned pages reported by ReissueCardHelper. GatherChanges sorts matched pages into deleted,
 * changed and added id lists. PrepareBuild loads a previous build's essentials from the context's
 * bytes into PreviousEssentials, which starts empty and is filled only there.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Welletec.Reports.Environment;

namespace Welletec.Reports.Builder
{
    public class TechEngineeringChangesExtension
    {
        private const string CURRENT_ESSENTIALS = "current_essentials";

        private readonly ReportBuilder _ReportBuilder;

        internal TechEngineeringChangesExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));

            PreviousEssentials = new ComplectEssentials();
        }

        internal ComplectEssentials PreviousEssentials { get; }
        
        public ComplectEssentials GatherEssentials()
        {
            // Gathers a page's essentials and stamps them with the status from matching.
            PageEssentials CreatePageEssentials(MatchedPage matchedPage)
            {
                var pageEssentials = EssentialsGatherer.Gather(matchedPage.Page);
                pageEssentials.Status = matchedPage.Status;

                return pageEssentials;
            }

            // Copies the identifying fields of a page into a banned-page record.
            BannedPageEssentials CreateBannedPage(IPageEssentials page)
            {
                return new BannedPageEssentials
                {
                    Id = page.Id,
                    PageNumber = page.PageNumber,
                    PageThroughNumber = page.PageThroughNumber,
                    TemplateId = page.TemplateId,
                    TemplateName = page.TemplateName,
                    IsOperational = page.IsOperational,
                    MainObjectId = page.MainObjectId,
                    ChangesListId = page.ChangesListId
                };
            }
            
            var essentials = new ComplectEssentials();

            // Records the parameters used so the saved essentials carry the build settings.
            _ReportBuilder.Parameters.CopyTo(essentials.Parameters);

            var matched = _ReportBuilder.MatchedPages;
            // Matched entries without a Page contribute no page essentials.
            essentials.Pages.AddRange(matched
                .Where(item => item.Page != null)
                .Select(CreatePageEssentials)
            );
            
            var reissueHelper = new ReissueCardHelper(_ReportBuilder);
            // In package mode all matched pages are judged as one set: if every page is reissued
            // nothing is banned, otherwise banned pages come from the whole set.
            if (_ReportBuilder.Parameters.GeneratePackage)
            {
                if (reissueHelper.IsAllPagesReissued(matched))
                {
                    return essentials;
                }

                var bannedPages = reissueHelper.GetBannedPages(matched);
                essentials.BannedPages.AddRange(bannedPages.Select(CreateBannedPage));
                
                return essentials;
            }
            
            // Otherwise each report is judged on its own related pages, so a fully reissued report
            // adds nothing while others may still add banned pages.
            foreach (var document in _ReportBuilder.Reports)
            {
                var pages = document.GetRelatedPages(matched);
                if (reissueHelper.IsAllPagesReissued(pages)) continue;

                var bannedPages = reissueHelper.GetBannedPages(pages);
                essentials.BannedPages.AddRange(bannedPages.Select(CreateBannedPage));
            }

            return essentials;
        }

        public Changes GatherChanges()
        {
            var changes = new Changes();

            // Deleted pages are identified by their stored essentials id; changed and added pages
            // by the PageEssentialsId attribute; any other status is recorded nowhere.
            foreach (var matched in _ReportBuilder.MatchedPages)
            {
                if (matched.Status == PageStatus.Deleted)
                {
                    changes.DeletedPages.Add(matched.Essentials.Id);
                    continue;
                }

                // The attribute must exist and hold a string, or this line throws.
                var pageId = (string) matched.Page.Attributes["PageEssentialsId"].Value;
                if (matched.Status == PageStatus.Changed) changes.ChangedPages.Add(pageId);
                else if (matched.Status == PageStatus.Added) changes.AddedPages.Add(pageId);
            }

            return changes;
        }
        
        internal void PrepareBuild(ExtensionsContext context)
         {
            // Null or empty data leaves PreviousEssentials untouched.
            if (context.PreviousEssentialsData == null || !context.PreviousEssentialsData.Any()) return;
            
            // Only Pages is cleared; BannedPages keeps its entries and the parsed banned pages are
            // appended to them.
            PreviousEssentials.Pages.Clear();

            var previousEssentials = ComplectEssentials.Parse(new MemoryStream(context.PreviousEssentialsData));
            
            PreviousEssentials.Pages.AddRange(previousEssentials.Pages);
            PreviousEssentials.BannedPages.AddRange(previousEssentials.BannedPages);
        }
    }
}
