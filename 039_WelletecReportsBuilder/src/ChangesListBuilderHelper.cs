/*
 * Handles documents built from templates whose description attribute "Type" is "ЛР" by hooking six
 * events of one report builder. Before the build, those templates are moved to the end of the
 * builder's template list. Before each such document is built, its object tree is reshaped:
 * "changings" records are split per report of the previous iteration, older records before a
 * reissue are pruned, and placeholder "changing" objects are added. During output, a "changing"
 * object with StartNewPage forces a page break and tags that page with report_id, and after the
 * build those pages are copied into the reports they name. Page numbering restarts from a stored
 * FirstPageIndex on pages that begin such an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Extensions;
using Welletec.ComplexValues;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Subscribes as soon as it is constructed, so one instance serves exactly the builder passed
    /// in, and all handlers run on that builder's events from then on.
    /// </summary>
    internal class ChangesListBuilderHelper
    {
        /// <summary>
        /// The builder whose events are subscribed; AddEmptyLri and SplitChangesByReports also read
        /// it directly next to their reportBuilder argument, so both must refer to the same
        /// builder.
        /// </summary>
        private readonly ReportBuilder _ReportBuilder;

        public ChangesListBuilderHelper(ReportBuilder reportBuilder)
        {
            // Checked before Advise so the subscription never runs against a null builder.
            _ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));

            Advise(_ReportBuilder);
        }

        /// <summary>
        /// Removes the same six handlers; delegates made from the same method on the same instance
        /// compare equal, so each -= removes the matching subscription.
        /// </summary>
        ~ChangesListBuilderHelper()
        {
            UnAdvise(_ReportBuilder);
        }

        #region Advise / UnAdvise

        /// <summary>
        /// Подключиться к событиям конструктора отчетов
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчетов</param>
        private void Advise(ReportBuilder reportBuilder)
        {
            if (reportBuilder == null)
            {
                throw new ArgumentNullException(nameof(reportBuilder));
            }

            // Each handler is an instance method, so the builder's event lists hold a reference to
            // this object for as long as they stay subscribed.
            reportBuilder.Events.BeforeBuild += new ReportBuilderEventHandler(OnBeforeBuild);
            reportBuilder.Events.BeforeBuildDocument += new BeforeBuildDocumentEventHandler(OnBeforeBuildDocument);
            reportBuilder.Events.AfterBuildDocument += new DocumentBuilderEventHandler(OnAfterBuildDocument);
            reportBuilder.Events.BeforeObjectProcessing += new ObjectProcessingEventHandler(OnBeforeObjectProcessing);
            reportBuilder.Events.AfterOutputObject += new OutputObjectEventHandler(OnAfterOutputObject);
            reportBuilder.Events.AfterFillPage += new AfterFillPageEventHandler(OnAfterFillPage);
        }

        #endregion
        /// <summary>
        /// True only when the template is not null, has TemplateData, and its description attribute
        /// "Type" holds the string "ЛР"; a missing attribute or a non-string value gives false.
        /// </summary>
        private bool IsLriTemplate(Document template)
        {
            if (template?.TemplateData != null && template.Description.Attributes["Type"]?.Value is string value)
                return value == "ЛР";
            return false;
        }
        #region Events functions

        /// <summary>
        /// Вызывается после построения документа
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчета, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnAfterBuildDocument(ReportBuilder reportBuilder, DocumentBuilderEventArgs args)
        {
            // Documents from other templates are left exactly as built.
            if (!IsLriTemplate(args.DocumentBuilder.Template))
                return;

            var changesList = args.DocumentBuilder.Report;
            // With end-to-end numbering the list stays one separate document; otherwise its pages
            // are spread into the reports they belong to and the list is emptied.
            if (!reportBuilder.Parameters.EndToEndNumbering)
            {

                var reportsWithLriPages = new List<Document>();

                // Snapshot of the built pages in output order, which the report_id carry-over
                // below relies on.
                var lriPages = changesList.Pages.ToArray();
                string lastReportId = null;

                foreach (var lriPage in lriPages)
                {
                    // Pages tagged with report_id in OnAfterOutputObject start a document's sheets;
                    // untagged continuation pages follow the last tagged page.
                    var reportId = lriPage.Attributes["report_id"]?.Value?.ToString() ?? lastReportId;
                    // Example: pages A (report_id x), B (untagged), C (report_id y) give A and B
                    // to report x and C to y. An untagged first page has no id to inherit, and an
                    // empty report_id is not null so it is not replaced; neither matches a report,
                    // so such pages are copied nowhere and vanish with the removal below.
                    lastReportId = reportId;
                    // "N" is 32 hex digits without hyphens, the same format CreateChangingCopy and
                    // AddEmptyLri write into report_id.
                    var report = reportBuilder.Reports.FirstOrDefault(r => r.Id.ToString("N") == reportId);
                    // Reports without pages are skipped, since the data source id is taken from
                    // their first page.
                    if (report != null && report.Pages.Any())
                    {
                        var ds_guid = report.Pages.First().Attributes.GetDataSourceId();

                        // The copy is appended after the report's own pages and given the same
                        // data source id as its first page when there is one.
                        var lri = report.Pages.AddCopy(lriPage);
                        if (!string.IsNullOrEmpty(ds_guid))
                        {
                            lri.Attributes.SetDataSourceId(ds_guid);
                        }

                        reportsWithLriPages.Add(report);
                    }
                }

                // Empties the list document page by page from the front, since its pages now live
                // in the target reports.
                while (changesList.Pages.Any())
                {
                    changesList.Pages.Remove(changesList.Pages.First());
                }
                // Marks the emptied document itself with the same Type value that IsLriTemplate
                // reads from templates.
                changesList.Description.Attributes.Add("Type", AttributeValueType.String).Value = "ЛР";
            }
        }

        /// <summary>
        /// Вызывается после вывода объекта на страницу
        /// </summary>
        /// <param name="documentBuilder">Конструктор документа, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnAfterOutputObject(DocumentBuilder documentBuilder, OutputObjectEventArgs args)
        {
            if (IsLriTemplate(documentBuilder.Template))
            {
                var obj = args.IntermediateTable.SourceObject;
                if (obj == null)
                {
                    return;
                }

                // Same test as in OnBeforeObjectProcessing, so the page tagged here is the fresh
                // page that was forced for this object.
                if (obj.IsInstanceOf("changing") && obj.Attributes["StartNewPage"] != null)
                {
                    // A missing report_id is stored as an empty string, which OnAfterBuildDocument
                    // matches to no report and does not replace with the previous page's id.
                    args.OutputTable.Page.Attributes.Add("report_id", AttributeValueType.String).Value = obj.Attributes["report_id"]?.Value?.ToString() ?? string.Empty;
                    // -1 when report_index is missing or not an IntegerValue.
                    args.OutputTable.Page.Attributes.Add("report_index", AttributeValueType.Integer).Value = (obj.Attributes["report_index"]?.Value as IntegerValue)?.Value ?? -1;
                }
            }
        }

        /// <summary>
        /// Вызывается перед построением документа
        /// </summary>
        /// <param name="sender">Конструктор отчета, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnBeforeBuild(ReportBuilder sender, ReportBuilderEventArgs args)
        {
            // ToList snapshots the matches because the loop changes the collection; removing and
            // re-adding moves each list template to the end in its original relative order, e.g.
            // [L1, A, L2, B] becomes [A, B, L1, L2].
            foreach (var documentTemplate in sender.Templates.Where(t => IsLriTemplate(t)).ToList())
            {
                sender.Templates.Remove(documentTemplate);
                sender.Templates.Add(documentTemplate);
            }
        }

        /// <summary>
        /// Вызывается перед началом построения
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчета, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnBeforeBuildDocument(ReportBuilder reportBuilder, BeforeBuildDocumentEventArgs args)
        {
            // The tree is reshaped only for list templates, but FirstPageIndex is recorded on
            // every document.
            if (IsLriTemplate(args.DocumentBuilder.Template))
                RebuildProcessableObjectTree(args.DocumentBuilder.DataSource.ObjectsTree, reportBuilder);

            // Read back by OnAfterFillPage to restart numbering at this value.
            args.DocumentBuilder.Report.Description.Attributes.Add("FirstPageIndex", AttributeValueType.Integer).Value = args.FirstPageIndex;
        }

        /// <summary>
        /// Вызывается перед обработкой объекта
        /// </summary>
        /// <param name="documentBuilder">Конструктор документа, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnBeforeObjectProcessing(DocumentBuilder documentBuilder, ObjectProcessingEventArgs args)
        {
            if (IsLriTemplate(documentBuilder.Template))
            {
                var obj = args.Table.SourceObject;
                if (obj == null)
                {
                    return;
                }

                // Only the existence of StartNewPage is tested here; its value is not read.
                if (obj.IsInstanceOf("changing") && obj.Attributes["StartNewPage"] != null)
                {
                    args.Table.IsNewPageRequired = true;
                }
            }
        }

        /// <summary>
        /// Вызывается после заполнения страницы.
        /// </summary>
        /// <param name="sender">Конструктор, в котором происходят события.</param>
        /// <param name="args">Аргументы события.</param>
        private void OnAfterFillPage(ReportBuilder sender, AfterFillPageEventArgs args)
        {
            // Runs for every document: when the first table of the first data layer comes from an
            // object whose StartNewPage is true, the next page index is reset to the document's
            // FirstPageIndex. Example: FirstPageIndex 1 makes each such block number its pages
            // from 1 again. A missing or non-int attribute keeps NextPageIndex unchanged.
            if (args.DataLayers?.FirstOrDefault()?.Tables.FirstOrDefault()?.SourceObject.Attributes["StartNewPage"].GetValueOrDefault(false) == true)
                args.NextPageIndex = args.DocumentBuilder.Report.Description.Attributes["FirstPageIndex"]?.Value as int? ?? args.NextPageIndex;
        }
        #endregion

        #region UnAdvise functions
        /// <summary>
        /// Отключиться от событий конструктора отчетов
        /// </summary>
        /// <param name="reportBuilder">Конструктор отчетов</param>
        private void UnAdvise(ReportBuilder reportBuilder)
        {
            // Unlike Advise, a null builder is tolerated here and nothing is done.
            if (reportBuilder != null)
            {
                reportBuilder.Events.BeforeBuild -= new ReportBuilderEventHandler(OnBeforeBuild);
                reportBuilder.Events.BeforeBuildDocument -= new BeforeBuildDocumentEventHandler(OnBeforeBuildDocument);
                reportBuilder.Events.AfterBuildDocument -= new DocumentBuilderEventHandler(OnAfterBuildDocument);
                reportBuilder.Events.BeforeObjectProcessing -= new ObjectProcessingEventHandler(OnBeforeObjectProcessing);
                reportBuilder.Events.AfterOutputObject -= new OutputObjectEventHandler(OnAfterOutputObject);
                reportBuilder.Events.AfterFillPage -= new AfterFillPageEventHandler(OnAfterFillPage);
            }
        }
        #endregion
        /// <summary>
        /// Builds a new "changing" object tied to one report of the previous iteration and moves
        /// the given changing_page children from the original into it. Example: previousReport at
        /// index 2 of PreviousIterationReports with three current Reports gives report_id
        /// Reports[2].Id; an index of -1 or beyond Reports falls back to previousReport.Id.
        /// </summary>
        private static ProcessableObject CreateChangingCopy(ProcessableObject changing, Document previousReport,
            bool startNewPage, IEnumerable<ProcessableObject> changingPages, ReportBuilder reportBuilder)
        {
            if (changing == null)
            {
                throw new ArgumentNullException(nameof(changing));
            }

            if (previousReport is null)
            {
                throw new ArgumentNullException(nameof(previousReport));
            }

            if (changingPages is null)
            {
                throw new ArgumentNullException(nameof(changingPages));
            }

            if (reportBuilder is null)
            {
                throw new ArgumentNullException(nameof(reportBuilder));
            }

            // -1 when the previous-iteration list is null or does not contain this report.
            var reportIndex = reportBuilder.Extensions.IterativeBuildingExtension
                .PreviousIterationReports?.IndexOf(previousReport) ?? -1;

            var reportInProgress =
                reportIndex >= 0 && reportIndex < reportBuilder.Reports.Count
                    ? reportBuilder.Reports[reportIndex]
                    : null;


            var copy = new ProcessableObject(changing, changing.Tree)
            {
                Name = changing.Name,
                BalloonNumber = changing.BalloonNumber
            };

            // Ссылка на предыдущий отчёт лр
            copy.SetStringAttributeValue("report_id", (reportInProgress ?? previousReport).Id.ToString("N"));
            // May be -1, the same sentinel OnAfterOutputObject uses for a missing index.
            copy.SetIntegerAttributeValue("report_index", reportIndex);

            // Объект лр, на котором произошли изменения
            var pageTotals = changing.GetStringAttributeValue("page_totals").Split(';');

            // Все изменения относятся к одному ЛР процессу. Выясняем его идентификатор
            var lriId = GetLriId(previousReport.Pages.FirstOrDefault(static p => GetLriId(p) != Guid.Empty));
            // When no page of the previous report carries a parseable LriId, page_totals is not
            // set here.
            if (lriId != Guid.Empty)
            {
                // Picks the first ';'-separated entry starting with the id in "N" format;
                // TotalPages later reads the part after the last '='. If no entry matches, null is
                // written.
                var totalsString = pageTotals.FirstOrDefault(p => p.StartsWith(lriId.ToString("N")));
                copy.SetStringAttributeValue("page_totals", totalsString);
            }

            // Документооборотный объект, на котором произошли изменения ЛР техпроцесса
            var dse = changing.Tree.FindInstancesOf("dse").FirstOrDefault();
            // Only the existence of a "dse" instance matters; the template is looked up from the
            // previous report's first page, which must exist because First() throws on an empty
            // page list.
            if (dse != null)
            {
                // Определяем шаблон, на основании которого формировался отчет
                var pageTemplate = GetPageTemplate(previousReport.Pages.First(), reportBuilder);
                if (pageTemplate != null)
                {
                    // Записываем идентфикатор шаблона, на основании которого формировался отчет
                    copy.SetStringAttributeValue("TemplateId", pageTemplate.Id.ToString("N"));
                    // Записываем название шаблона, на основании которого формировался отчет
                    copy.SetStringAttributeValue("TemplateName", pageTemplate.Description.Name);
                }
            }

            // SplitChangesByReports passes true only for the first copy made for each previous
            // report, so only that copy starts a new page.
            if (startNewPage)
            {
                copy.SetBooleanAttributeValue("StartNewPage", true);
                var lriObject = GetLriPage(previousReport);
                if (lriObject != null)
                {
                    // Writes LriId onto the copy.
                    copy.SetStringAttributeValue("LriId", lriObject.Attributes["LriId"]?.Value?.ToString());
                }
            }

            // The caller passes a materialized list, so removing from changing.Children does not
            // disturb this loop; afterwards the original keeps only pages assigned to no report
            // yet.
            foreach (var changingPage in changingPages)
            {
                // Удаляем саму запись об изменении из дерева объеков, на которых произошли изменения
                changing.Children.Remove(changingPage);

                // Добавляем запись об изменении в копию
                copy.Children.Add(changingPage);
            }

            return copy;
        }
        /// <summary>
        /// Возвращает запись об изменении на основе страницы отчета предыдущей итерации лр
        /// </summary>
        /// <param name="matchedPage">Страница отчета предыдущей итерации лр</param>
        /// <param name="tree">Дерево объектов бизнес логики</param>
        /// <returns>Запись об изменении</returns>
        private static ProcessableObject CreateChangingPage(MatchedPage matchedPage, ProcessableObjectTree tree, Document previousReport)
        {
            var copy = new ProcessableObject("changing_page", tree);

            // Порядковый номер
            var page_no =
                matchedPage.Essentials?.PageNumber
                ?? matchedPage.Page?.Attributes["page_no"]?.Value?.ToString()
                ?? string.Empty;

            copy.SetStringAttributeValue("page_no", page_no);

            // Порядковый номер сквозной
            var skv_no =
                matchedPage.Essentials?.PageThroughNumber
                ?? matchedPage.Page?.Attributes["skv_no"]?.Value?.ToString()
                ?? string.Empty;

            copy.SetStringAttributeValue("skv_no", skv_no);

            // Статус страницы
            var page_status =
                matchedPage.Status == PageStatus.Added
                    ? 1
                    : matchedPage.Status == PageStatus.Deleted
                        ? 2
                        : 0;
            copy.SetIntegerAttributeValue("page_status", page_status);

            // Идентификатор страницы отчета предыдущей итерации ЛР
            var page_id =
                matchedPage.Page?.Attributes["PageEssentialsId"]?.Value?.ToString()
                ?? matchedPage.Essentials?.Id
                ?? string.Empty;
            copy.SetStringAttributeValue("page_id", page_id);

            // Идентификатор операции для операционных листов
            if (matchedPage.Essentials?.IsOperational == true)
            {
                copy.SetStringAttributeValue("oper_id", matchedPage.Essentials.MainObjectId);
            }

            // LriId comes from the first page of the previous report that has one, not from the
            // matched page.
            Page lriPage = GetLriPage(previousReport);
            if (lriPage != null)
            {
                // GetLriPage only returns pages whose LriId is non-empty, so Value is not null
                // here.
                copy.SetStringAttributeValue("LriId", lriPage.Attributes["LriId"].Value.ToString());
            }

            return copy;
        }
        /// <summary>
        /// Получить шаблон отчета, для формирования страницы
        /// </summary>
        /// <param name="page">Построенная страница</param>
        /// <param name="reportBuilder">Конструктор отчетов</param>
        private static Document GetPageTemplate(Page page, ReportBuilder reportBuilder)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));

            const string attribute_id = "TemplateId";

            var templateid = Guid.Empty;

            if (Guid.TryParse(page.Attributes[attribute_id]?.Value?.ToString(), out templateid))
                return reportBuilder.Templates.FirstOrDefault(item => item.Id == templateid);
            return null;
        }

        /// <summary>
        /// Null, empty and unparseable input all give Guid.Empty, which callers treat as "no id".
        /// </summary>
        private static Guid StringToGuid(string stringId)
        {
            if (string.IsNullOrEmpty(stringId))
                return Guid.Empty;
            if (Guid.TryParse(stringId, out var guid))
                return guid;
            return Guid.Empty;
        }
        /// <summary>
        /// Идентификатор записи об изменении страницы
        /// </summary>
        /// <param name="page">Страница отчета изменений</param>
        /// <returns>Идентификатор записи об изменении страницы</returns>
        private static Guid GetEssentialPageId(Page page)
        {
            if (page == null)
            {
                return Guid.Empty;
            }

            return StringToGuid(page.Attributes["PageEssentialsId"]?.Value?.ToString());
        }
        /// <summary>
        /// Идентификатор записи изменений о которой записана на странице отчета изменения
        /// </summary>
        /// <param name="page">Страница отчета изменений</param>
        /// <returns>Идентификатор записи об изменении страницы</returns>
        private static Guid GetLriId(Page page) =>
            page == null
                ? Guid.Empty
                : StringToGuid(page.Attributes["LriId"]?.Value?.ToString());

        /// <summary>
        /// Получить страницу отчета, которая напечатана для вывода запись об изменени
        /// и поддерживающую /не поддерживающую ЛР
        /// </summary>
        /// <param name="report">Документ отчета</param>
        /// <returns>Если страница поддерживает ЛР - страница ЛР, иначе null</returns>
        private static Page GetLriPage(Document report)
            => report?.Pages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Attributes["LriId"]?.Value?.ToString()));

        /// <summary>
        /// Проверка принадлежности страницы документа текущему запросу изменения
        /// </summary>
        /// <param name="changingPage">Страница документа об изменении</param>
        /// <param name="report">Документ отчета</param>
        /// <returns>True когда страница документа на которую ссылается запись об изменении
        /// и страница соответствует переданному документу. В противном случае false.</returns>
        private static bool IsDocumentPage(ProcessableObject changingPage, Document report)
        {
            if (changingPage == null)
            {
                throw new ArgumentNullException(nameof(changingPage));
            }

            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            var pageStatus = changingPage.GetIntegerAttributeValue("page_status");
            var pageId = StringToGuid(changingPage.GetStringAttributeValue("page_id"));
            // Unchanged (0) and added (1) pages are matched by page_id against each page's
            // PageEssentialsId.
            if (pageStatus == 0 || pageStatus == 1)
            {
                foreach (var page in report.Pages)
                {
                    if (GetEssentialPageId(page) == pageId)
                    {
                        return true;
                    }
                }
            }

            // Deleted pages (2) no longer exist, so they are matched by the record's "lri_id"
            // against the LriId of the report's pages; any other status returns false.
            if (pageStatus == 2)
            {
                var lri_id = StringToGuid(changingPage.GetStringAttributeValue("lri_id"));
                foreach (var page in report.Pages)
                {
                    if (GetLriId(page) == lri_id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Перестроить дерево объекта с учётом того, что один запрос изменения ЛР может
        /// относится к страницам несколько отчетов
        /// </summary>
        /// <param name="tree">Построенное дерево объектов бизнес-логики</param>
        /// <param name="reportBuilder">Построитель отчетов</param>
        /// <returns>Перестроенное дерево объектов бизнес-логики</returns>
        private ProcessableObjectTree RebuildProcessableObjectTree(ProcessableObjectTree tree, ReportBuilder reportBuilder)
        {
            if (tree == null)
            {
                throw new ArgumentNullException(nameof(tree));
            }

            if (reportBuilder == null)
            {
                throw new ArgumentNullException(nameof(reportBuilder));
            }

            // With no change records there is nothing to split or prune.
            var changings = tree.FindInstancesOf("changings").ToList();
            if (!changings.Any())
            {
                AddEmptyLri(tree, reportBuilder);

                return tree;
            }
            // Numbers records 1, 2, 3… in tree order before any are moved or replaced.
            var counter = 1;
            foreach (var changing in changings)
            {
                changing.SetIntegerAttributeValue("counter", counter++);
            }

            // The last record not marked changing_done is the one being edited now; null when all
            // are done.
            var activeChanging = changings.LastOrDefault(ch => !ch.GetBooleanAttributeValue("changing_done"));

            var showFullHistory = reportBuilder.DocumentBuilder.Template.TemplateData.Attributes["show_full_history"]?.Value;
            // show_full_history set to true keeps every record; otherwise earlier records before a
            // reissue are pruned.
            var reissue = showFullHistory is bool b && b;
            // Split is skipped for a package with end-to-end numbering, or when the previous
            // iteration gave no matched pages.
            if (
                reportBuilder.Parameters.GeneratePackage && reportBuilder.Parameters.EndToEndNumbering
                || reportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationMatchedPages?.Any() != true)
            {
                // Total pages of all previous-iteration reports, e.g. reports of 4, 5 and 2 pages
                // give "11".
                activeChanging.SetStringAttributeValue("page_totals", _ReportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationReports.Sum(r => r.Pages.Count).ToString());

                if (!reissue)
                {
                    RemoveChangingsBeforeReissue(tree);
                }
                AddEmptyLri(tree, reportBuilder);
                return tree;
            }

            // Если лекущая запись об изменениях есть, то убираем её из Changingss (что бы не разделять будущие страницы)
            if (activeChanging != null)
            {
                // Removed only from the local list, not the tree, so SplitChangesByReports handles
                // it separately from the finished records.
                changings.Remove(activeChanging);
            }

            // Получаем документооборотный объект, на котором формируется этот список из дерева объектов бизнес-логики,
            // полученных из предыдущих страниц
            var dse = activeChanging?.Parent
                      ?? changings.FirstOrDefault()?.Parent;

            // Разделяем записи Changings по отчетам согласно страницам
            IEnumerable<ProcessableObject> newChangings = SplitChangesByReports(
                    changings,
                    activeChanging,
                    reportBuilder
                    );

            // When the split yields nothing, the original records stay in the tree unchanged.
            if (newChangings.Any())
            {
                // Удаляем старое содержимое из дерева объектов бизнес-логики
                foreach (var changing in changings)
                {
                    // The originals have already lost their assigned pages to the copies, so they
                    // are dropped and the copies are appended in their place at the end of dse's
                    // children.
                    dse.Children.Remove(changing);
                }
                if (activeChanging != null)
                {
                    dse.Children.Remove(activeChanging);
                }

                // Добавляем новые записи об изменениях в дерево объектов бизнес-логики
                foreach (var changing in newChangings)
                {
                    dse.Children.Add(changing);
                }
            }
            if (!reissue)
            {
                RemoveChangingsBeforeReissue(tree);
            }
            AddEmptyLri(tree, reportBuilder);
            return tree;
        }

        /// <summary>
        /// Only runs when the template's need_empty_lri is the boolean true. Adds blank "changing"
        /// objects with StartNewPage, so OnBeforeObjectProcessing gives each its own page and
        /// OnAfterOutputObject tags that page with the report id it carries.
        /// </summary>
        private void AddEmptyLri(ProcessableObjectTree tree, ReportBuilder reportBuilder)
        {
            var needAddEmptyLri = reportBuilder.DocumentBuilder.Template.TemplateData.Attributes["need_empty_lri"]?.Value;
            if (needAddEmptyLri is bool emptylri && emptylri)
            {
                // report_id values from "changings" instances, de-duplicated, with empties dropped
                // and the rest parsed to Guid.
                var report_ids = tree.FindInstancesOf("changings")
                    .Select(static c => c.GetStringAttributeValue("report_id"))
                    .Distinct().Where(static strId => !string.IsNullOrEmpty(strId))
                    .Select(static strId => StringToGuid(strId)).ToList();

                // Placeholders attach to the first root child recognised as a templated tech
                // process, otherwise the first matching the configured DseFilter; with neither,
                // nothing is added.
                var dse = tree.Root.Children.FirstOrDefault(DocumentBuilderHelper.IsTemplatedTechProcess)
                          ?? tree.Root.Children.FirstOrDefault(item => item.IsInstanceOf(_ReportBuilder.Configuration.DseFilter));
                if (dse == null)
                {
                    return;
                }

                // With end-to-end numbering a single placeholder with an empty report_id is added,
                // and only when the tree holds no "changing" object at all.
                if (reportBuilder.Parameters.EndToEndNumbering)
                {
                    if (!tree.Any(obj => obj.IsInstanceOf("changing")))
                        CreateIntstance("");
                    return;
                }

                // One placeholder for each current report whose Id is not already referenced by a
                // record.
                foreach (var neededLriReport in reportBuilder.Reports.Where(r => !report_ids.Contains(r.Id)))
                {
                    CreateIntstance(neededLriReport.Id.ToString("N"));
                };

                void CreateIntstance(string reportId)
                {
                    var changing = new ProcessableObject("changing", tree) { Name = " " };
                    changing.SetStringAttributeValue("report_id", reportId);
                    changing.SetBooleanAttributeValue("StartNewPage", true);
                    changing.SetStringAttributeValue("obozn", " ");
                    changing.SetStringAttributeValue("obozn_td", " ");
                    dse.Children.Add(changing);
                }
            }
        }
        /// <summary>
        /// Returns null when there is no previous-iteration data. For each previous report it
        /// copies every finished record that owns some of that report's pages; then, if the report
        /// has changed pages outside list templates, it adds a copy of the active record that lists
        /// those pages. Example order: report R1's finished copies, R1's active copy, then R2's.
        /// </summary>
        private IEnumerable<ProcessableObject> SplitChangesByReports(
            IEnumerable<ProcessableObject> changings,
            ProcessableObject activeChanging,
            ReportBuilder reportBuilder)
        {
            if (changings == null)
            {
                throw new ArgumentNullException(nameof(changings));
            }

            if (reportBuilder == null)
            {
                throw new ArgumentNullException(nameof(reportBuilder));
            }

            if (!(reportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationMatchedPages?.Any() == true
                  && reportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationReports?.Any() == true))
            {
                // Не включен режим изменений - сразу возвращаем null
                // Если не грузили предыдущий отчет, про и не построить аккуратно, сразу возвращаем null
                return null;
            }

            // Лекущий список перемен должен быть пустым
            while (activeChanging != null && activeChanging.Children.Any())
            {
                activeChanging.Children.Remove(activeChanging.Children.First());
            }

            var previousIterationReports = reportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationReports;
            var matchedPages = reportBuilder.Extensions.IterativeBuildingExtension.PreviousIterationMatchedPages;

            // Перечень записей об изменени для разделенных страниц
            var result = new List<ProcessableObject>();

            foreach (var previousReport in previousIterationReports)
            {
                // Stays false until a copy is made for this report, so !first is true only for the
                // report's first copy.
                var first = false;
                foreach (var changing in changings)
                {
                    // Выборка "своих" записей об изменении на прогоне ЛР
                    var changingPages = changing.Children
                        .Where(changingPage => IsDocumentPage(changingPage, previousReport))
                        .ToList();

                    if (changingPages.Any())
                    {
                        var copy = CreateChangingCopy(changing, previousReport, !first, changingPages, reportBuilder);
                        first = true;

                        result.Add(copy);
                    }
                }

                if (activeChanging != null)
                {
                    // Выборка страниц, не назначенных какому либо изменению
                    var matchedPageForReport = matchedPages.Where(m =>
                    {
                        if (m.Status is PageStatus.Unchanged)
                            return false;

                        if (m.Page is not null)
                            return previousReport.Pages.Contains(m.Page);
                        if (m.Status is PageStatus.Deleted && m.Essentials is not null &&
                            previousReport.Pages.Any(p => GetLriId(p) == StringToGuid(m.Essentials?.ChangesListId)))
                            return true;
                        return false;

                    });
                    // A copy is made only if at least one such page comes from a template not
                    // typed "ЛР" or from no known template; changed list pages alone do not
                    // trigger one.
                    if (matchedPageForReport.Any(m =>
                        {
                            Document templ = null;
                            if (m.Page is not null)
                                templ = GetPageTemplate(m.Page, reportBuilder);
                            else if (m.Essentials is not null)
                            {
                                templ = _ReportBuilder.Templates.FirstOrDefault(t => t.Id == m.Essentials.TemplateId);

                            }
                            return (templ?.Description.Attributes["Type"]?.Value as string)?.Equals("ЛР") != true;
                        }))
                    {
                        // Если что-то назначено
                        // Создаем копию записи об изменениях и добавляем все ЕЁ ЛРКИ
                        var copy = CreateChangingCopy(activeChanging, previousReport, !first, Enumerable.Empty<ProcessableObject>(), reportBuilder);
                        // Replaces the entry written by CreateChangingCopy with this report's page
                        // count, e.g. "7".
                        copy.SetStringAttributeValue("page_totals", previousReport.Pages.Count.ToString());

                        foreach (var matchedPage in matchedPageForReport)
                        {
                            // Запись об изменении по странице
                            var rr = CreateChangingPage(matchedPage, copy.Tree, previousReport);

                            copy.Children.Add(rr);
                        }

                        result.Add(copy);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Нужно удалить все ChangingsBeforeReissue кроме самой последней.
        /// последняя Становится обычным списком изменений
        /// </summary>
        /// <param name="tree">Дерево объектов бизнес-логики</param>
        private void RemoveChangingsBeforeReissue(ProcessableObjectTree tree)
        {
            if (tree is null)
                throw new ArgumentNullException(nameof(tree));

            // Only records with a parent are taken, since removal below goes through the parent.
            var changningsBeforeReissues = tree.Where(obj => obj.IsInstanceOf("changings") && obj.Parent != null).ToArray();
            if (!changningsBeforeReissues.Any())
                return;

            foreach (var oneReportChangings in changningsBeforeReissues.GroupBy(
                changing => changing.Attributes["report_id"].GetValueOrDefault(string.Empty))
                .Select(group => group.ToList()).ToList())
            {
                var changingsDone = oneReportChangings.LastOrDefault(changing =>
                    {
                        var children = changing.Children.ToList();
                        // A record with no page_totals and no children gives 0 == 0 and, since All
                        // holds on an empty list, qualifies.
                        if (TotalPages(changing) != changing.Children.Count)
                        {
                            // Если изменение очевидно не последнее
                            return false;
                        }


                        return children.All(p => Status(p) == 0)
                               || children.All(p => Status(p) == 1);
                    }
                );

                if (changingsDone != null)
                {
                    // Taken from the group's first record before it may be removed, so the kept
                    // record inherits the group's page-break setting.
                    var startNewPage = oneReportChangings.FirstOrDefault().GetBooleanAttributeValue("StartNewPage");
                    foreach (var changing in oneReportChangings)
                    {
                        if (changing == changingsDone)
                        {
                            changing.SetBooleanAttributeValue("StartNewPage", startNewPage);
                            break;
                        }
                        else
                        {
                            changing.Parent.Children.Remove(changing);
                        }
                    }

                    changingsDone.SetBooleanAttributeValue("is_reissue", true);
                }
            }
        }

        /// <summary>
        /// Reads page_totals, keeps the text after the last '=' when present, and parses it: "x=12"
        /// gives 12, "11" gives 11, anything unparseable gives 0.
        /// </summary>
        internal static int TotalPages(ProcessableObject changing)
        {
            var result = changing.Attributes["page_totals"].GetValueOrDefault(string.Empty);
            if (result.Contains("="))
                result = result.Split('=', StringSplitOptions.None).LastOrDefault();
            if (int.TryParse(result, out var pages))
                return pages;
            return 0;
        }

        /// <summary>
        /// -1 when page_status is missing, so such records fail both the all-0 and all-1 checks.
        /// </summary>
        internal static int Status(ProcessableObject changing_page) =>
            changing_page.Attributes["page_status"].GetValueOrDefault(-1);
    }
}
