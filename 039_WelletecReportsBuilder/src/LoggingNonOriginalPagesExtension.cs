/*
 * Writes one warning for each added, deleted or changed page after every build iteration. Each
 * warning gives the page's sheet number and status and, where known, its template type and
 * operation index. PrepareBuild must run first to build the list of template descriptions, which
 * GetTemplateType searches. Logging runs only from the AfterIterativeBuild event subscribed in the
 * constructor, and it is skipped when the previous essentials hold no pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welletec.Reports.Builder
{
    internal class LoggingNonOriginalPagesExtension
    {
        private readonly ReportBuilder _ReportBuilder;
        private readonly List<TemplateInfo> _TemplatesInfo;

        public LoggingNonOriginalPagesExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder;
            reportBuilder.Events.AfterIterativeBuild += OnAfterIterativeBuildEvent;
            _TemplatesInfo = new List<TemplateInfo>();
        }

        internal void PrepareBuild(ExtensionsContext context)
        {
            // Entries from the previous essentials come first. A current template is added only
            // when neither its id nor its name is already present, so the First lookups prefer the
            // earlier description.
            _TemplatesInfo.Clear();
            _TemplatesInfo.AddRange(context.PreviousEssentialsTemplatesInfo);
            foreach (var template in _ReportBuilder.Templates)
            {
                if (!_TemplatesInfo.Any(item => item.Id == template.Id || item.Name == template.Description.Name))
                {
                    var info = new TemplateInfo()
                    {
                        Id = template.Id,
                        Name = template.Description.Name,
                        IsMetaTemplate = DocumentBuilderHelper.IsMetaTemplate(template),
                        Type = template.Description.Attributes.Get<string>("Type")
                    };

                    _TemplatesInfo.Add(info);
                }
            }
        }

        private void OnAfterIterativeBuildEvent(
            ReportBuilder sender, ReportBuilderEventArgs args)
        {
            LoggingPagesInfo();
        }

        private void LoggingPagesInfo()
        {
            // With no previous pages there is nothing to compare against, so no messages are
            // written.
            if (_ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials.Pages.Count == 0)
                return;

            var operationIndexesByDataObject = new Dictionary<string, string>();
            // Indexes are gathered only when some template is operational. Keys are data object
            // source ids: a later object with the same id overwrites an earlier one, and a missing
            // OperationIndex becomes an empty string.
            if (_ReportBuilder.Templates.Any(DocumentBuilderHelper.IsTemplateOperational))
            {
                foreach (var dataObject in _ReportBuilder.DataSource.ObjectsTree.FindInstancesOf(_ReportBuilder.Configuration.OperationsFilter))
                    operationIndexesByDataObject[dataObject.SourceId] = dataObject.Attributes["OperationIndex"]?.Value.ToString() ?? string.Empty;
            }
                
            var logMessage = new StringBuilder();
            // Unchanged pages are filtered out here, so the switch below only sees Added, Deleted
            // or Changed; any other status throws.
            foreach (var matchedPage in _ReportBuilder.MatchedPages.Where(matchedPage => matchedPage.Status != PageStatus.Unchanged))
            {
                logMessage.Append("Лист");

                if (_ReportBuilder.Parameters.EndToEndNumbering)
                {
                    // The page attribute is preferred. Deleted pages have no Page, so the number
                    // stored in the essentials is used instead.
                    var pageThroughNumber = matchedPage.Page?.Attributes.Get<string>("skv_no") ?? matchedPage.Essentials.PageThroughNumber;
                    logMessage.Append($" {pageThroughNumber}");
                }

                var pageNumber = matchedPage.Page?.Attributes.Get<string>("page_no") ?? matchedPage.Essentials.PageNumber;
                logMessage.Append($" ({pageNumber})");

                var message = matchedPage.Status switch
                {
                    PageStatus.Added => "новый",
                    PageStatus.Deleted => "аннулирован",
                    PageStatus.Changed => "изменен",
                    _ => throw new ArgumentOutOfRangeException(),
                };
                logMessage.Append($" {message}");

                // The type is appended unless end-to-end numbering and package generation are both
                // on. Example: with end-to-end off, page_no 3, status Added and type T with index
                // 020, the message is "Лист (3) новый, T 020". With both flags on and skv_no 12,
                // it is "Лист 12 (3) новый".
                if (!_ReportBuilder.Parameters.EndToEndNumbering || !_ReportBuilder.Parameters.GeneratePackage)
                {
                    var templateType = GetTemplateType(matchedPage);
                    if (!string.IsNullOrEmpty(templateType))
                    {
                        logMessage.Append($", {templateType}");

                        var dataSourceId = matchedPage.Page?.Attributes.Get<string>("DataSourceId");
                        if (dataSourceId != null && operationIndexesByDataObject.TryGetValue(dataSourceId, out var operationIndex))
                            logMessage.Append($" {operationIndex}");
                    }
                }

                _ReportBuilder.Logger.Warn(logMessage.ToString());

                // The builder is reused across pages, so it is cleared to keep each warning to a
                // single page.
                logMessage.Clear();
            }
        }

        private string GetTemplateType(MatchedPage matchedPage)
        {
            // Stored essentials take precedence; the page's own attributes are read only when
            // Essentials is null.
            var templateId = matchedPage.Essentials?.TemplateId ?? GetTemplateId(matchedPage.Page);
            var templateName = matchedPage.Essentials?.TemplateName ?? GetTemplateName(matchedPage.Page);

            var templateInfo = GetTemplateInfo(templateId, templateName);
            if (!templateInfo.IsMetaTemplate)
                return templateInfo.Type;

            // Если шаблон мета, то для новых и изменных страниц достаём информацию 
            // о конкретном шаблоне сообщения с целью определения типа страницы.
            if (matchedPage.Page != null)
            {
                var page = matchedPage.Page.Document.Pages.First();
                templateId = GetTemplateId(page);
                templateName = GetTemplateName(page);
                templateInfo = GetTemplateInfo(templateId, templateName);
            }
            else if (matchedPage.Essentials != null) // для удаленных страниц
            {
                // For deleted pages, the template id and name come from the first
                // previous-essentials page that shares the ChangesListId.
                var essentials = _ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials.Pages.First(item => item.ChangesListId == matchedPage.Essentials.ChangesListId);
                templateId = essentials.TemplateId;
                templateName = essentials.TemplateName;
                templateInfo = GetTemplateInfo(templateId, templateName);
            }

            return templateInfo.Type;
        }

        private TemplateInfo GetTemplateInfo(Guid templateId, string templateName)
        {
            // A template matches by id or by name, and the first entry in PrepareBuild order wins.
            return _TemplatesInfo.First(item => item.Id == templateId || item.Name == templateName);
        }

        private Guid GetTemplateId(Page page)
        {
            var templateId = page?.Attributes.Get<string>("TemplateId") ?? string.Empty;
            return Guid.Parse(templateId);
        }

        private string GetTemplateName(Page page)
        {
            // A missing page or attribute yields an empty name, which matches only entries whose
            // name is also empty.
            return page?.Attributes.Get<string>("TemplateName") ?? string.Empty;
        }
    }
}
