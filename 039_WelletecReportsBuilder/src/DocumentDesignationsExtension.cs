/*
 * Loads a set of document designations before a build and, after each document is built, writes
 * the matching designation into the doc_code attribute and the doc_code-marked text of that
 * document's pages. PrepareBuild must run first, because the AfterBuildDocument handler does
 * nothing without loaded designations. Pages are matched by data source id plus template id or
 * name. In one narrow case, the handler then revisits every built report and fills pages of the
 * "ЛР" template, either from a matching earlier page or from the report's first page.
 */
using Welletec.Collections;
using Welletec.Reports;
using Welletec.Reports.Builder;
using System;
using System.IO;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Расширяет конструктор отчета в части работы с обозначениями документов.
    /// </summary>
    public class DocumentDesignationsExtension
    {
        private readonly ReportBuilder _ReportBuilder;
        /// <summary>
        /// The "ЛР" template, looked up from the builder's templates on the first handler call. It
        /// stays null, and the lookup repeats, for as long as no such template exists.
        /// </summary>
        private Document _LriTemplate = null;
        private ComplectDesignationData _ComplectDesignations = null;

        /// <summary>
        /// Создает новый экземпляр расширения <see cref="DocumentDesignationsExtension"/>.
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчета.</param>
        /// <exception cref="ArgumentNullException"><paramref name="reportBuilder"/> равен <see langword="null"/>.</exception>
        public DocumentDesignationsExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));

            // Because RaiseAfterBuildDocument invokes the configured and template after-build
            // scripts before raising this event, the designations are written after both scripts
            // have run.
            _ReportBuilder.Events.AfterBuildDocument += OnAfterBuildDocument;
        }

        /// <summary>
        /// Подготавливает построение отчета.
        /// </summary>
        /// <param name="context">Контекст построения отчета.</param>
        internal void PrepareBuild(ExtensionsContext context)
        {
            // A null or empty array returns without touching the field, so any designations loaded
            // by an earlier call remain in use.
            if (context.DocumentDesignations?.Any() != true)
                return;

            using (var stream = new MemoryStream(context.DocumentDesignations))
            {
                _ComplectDesignations = ComplectDesignationData.Load(stream);
            }
        }

        /// <summary>
        /// A template counts as "ЛР" only when it carries TemplateData and its description Type
        /// equals "ЛР". A missing attribute gives null and fails the comparison.
        /// </summary>
        private static bool IsLriTemplate(Document template) =>
            template?.TemplateData != null && (template.Description.Attributes["Type"]?.Value as string) == "ЛР";

        private static Guid GetTemplateId(Page page)
        {
            // A missing TemplateId attribute and text that is not a GUID both yield Guid.Empty.
            return Guid.TryParse(page.Attributes["TemplateId"]?.Value.ToString(), out var id) ? id : Guid.Empty;
        }

        private static string GetTemplateName(Page page) =>
            (page.Attributes["TemplateName"]?.Value as string) ?? string.Empty;

        private static Guid GetDataSourceId(Page page) =>
            Guid.TryParse(page.Attributes.GetDataSourceId(), out var id) ? id : Guid.Empty;

        private void OnAfterBuildDocument(ReportBuilder reportBuilder, DocumentBuilderEventArgs args)
        {
            FillDocCodeAttributeOnPages(args.DocumentBuilder.Report);
        }

        private void FillDocCodeAttributeOnPages(Document report)
        {
            // Заполнение обозначения документу, добавленному во время событий построения.
            if (_LriTemplate == null)
                _LriTemplate = _ReportBuilder.Templates.FirstOrDefault(IsLriTemplate);

            // With no designations loaded, nothing is written, and the "ЛР" pass below is skipped
            // too.
            if (_ComplectDesignations?.DocumentsDesignations.Any() != true)
                return;

            // Each page gets the first matching designation. Pages without a match keep whatever
            // doc_code they already had.
            foreach (var page in report.Pages)
            {
                var data = FindData(page);
                if (data != null)
                    AddDocCode(page, data);
            }

            // Заполнение обозначения страницам ЛР, добавленным в конце документа шаблоном.
            if (_LriTemplate == null || report.Pages.Any() || _ReportBuilder.Parameters.EndToEndNumbering)
                return;

            // A report description without a Type attribute is treated as not being of the LRI type.
            if ((report.Description.Attributes["Type"]?.Value as string) != "ЛР")
                return;

            // Reached only when the "ЛР" template exists, the just-built report has no pages,
            // end-to-end numbering is off and the report is itself of type "ЛР". Every report
            // built so far is then walked.
            foreach (var document in _ReportBuilder.Reports)
            {
                // Reset for each report, so a designation never carries over from one report to
                // the next.
                DocumentDesignationData lriPageData = null;

                foreach (var page in document.Pages)
                {
                    // Pages are visited in order, so an "ЛР" page uses a match found on an earlier
                    // page. Example: pages [A, ЛР, B, ЛР] where only A matches give both "ЛР"
                    // pages A's designation.
                    if (IsLriPage(page))
                    {
                        if (lriPageData != null)
                            AddDocCode(page, lriPageData);
                        else
                        {
                            // With no earlier match, the doc_code string of the report's first
                            // page is copied. If that attribute is absent or is not a string, the
                            // page is left unchanged.
                            string docCode = document.Pages.FirstOrDefault()?.Attributes["doc_code"]?.Value as string;
                            if (docCode != null)
                                AddDocCode(page, docCode);
                        }
                    }
                    else
                    {
                        // Only the first non-"ЛР" page that yields a match fixes the designation;
                        // later pages are not searched.
                        if (lriPageData == null)
                            lriPageData = FindLriData(page);
                    }
                }
            }
        }

        private bool IsLriPage(Page page)
        {
            var pageTemplateid = GetTemplateId(page);
            var pageTemplateName = GetTemplateName(page);
            // Either a matching template id or a matching template name is enough, so pages that
            // carry only one of the two still qualify.
            return _LriTemplate != null && (_LriTemplate.Id == pageTemplateid || pageTemplateName == _LriTemplate.Description.Name);
        }

        private DocumentDesignationData FindData(Page page)
        {
            if (page == null || _ComplectDesignations?.DocumentsDesignations.Any() != true)
                return null;

            var pageSourceId = GetDataSourceId(page);
            var templateid = GetTemplateId(page);
            var templateName = GetTemplateName(page);

            // A designation must share the page's data source id and match either its template id
            // or its template name. When several qualify, the first one wins.
            return _ComplectDesignations.DocumentsDesignations.FirstOrDefault(i =>
                i.SourceObjectId == pageSourceId &&
                (i.TemplateId == templateid || i.TemplateName == templateName));
        }

        private DocumentDesignationData FindLriData(Page page)
        {
            if (page == null || _ComplectDesignations?.DocumentsDesignations.Any() != true)
                return null;

            var pageSourceId = GetDataSourceId(page);
            var templateid = GetTemplateId(page);
            var templateName = GetTemplateName(page);
            // Only designations of type "ЛР" for the page's data source are considered before the
            // link check.
            var lri = _ComplectDesignations.DocumentsDesignations.Where(i => i.Type == "ЛР" && i.SourceObjectId == pageSourceId).ToList();
            if (!lri.Any())
                return null;
            // The id is passed in "N" format (32 hex digits, no hyphens). The first candidate that
            // HasLink accepts wins; otherwise the result is null.
            return lri.FirstOrDefault(i => i.HasLink(templateid.ToString("N"), templateName));
        }

        private void AddDocCode(Page page, DocumentDesignationData data)
        {
            AddDocCode(page, data.Designation);
        }

        /// <summary>
        /// The doc_code attribute is reused if it exists or created as a string attribute, so
        /// repeated calls overwrite it rather than add another.
        /// </summary>
        private void AddDocCode(Page page, string docCode)
        {
            (page.Attributes["doc_code"] ?? page.Attributes.Add("doc_code", AttributeValueType.String)).Value = docCode;

            // Marked entities tagged doc_code that are not text containers are skipped by OfType.
            foreach (var markableEntity in page.MarkableEntities.Find("doc_code").OfType<ITextContainer>())
                markableEntity.Text.Value = docCode;
        }
    }
}
