/*
 * Builds one report document from a template for a main object. StartBuild creates an empty report
 * and lets a before-build handler skip it or choose the first template page, which is clamped into
 * range. If some intermediate data layer targets an output area of the template, pages are built
 * by the table loop; otherwise the ordinary loop is used. Both loops copy a template page, fill
 * its rectangles and tables through OCL expressions and fill scripts, and raise page events whose
 * handlers choose the next page, delete the page or stop. The shared States object is saved and
 * restored around each layer build, used by the writers, and cleared once the document is done.
 */
using Welletec.Collections;
using Welletec.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Построитель документов.
    /// </summary>
    public partial class DocumentBuilder
    {
        /// <summary>
        /// Both helpers are created in the constructor and share the builder's events and
        /// processing states.
        /// </summary>
        private readonly IntermediateDataLayersWriter _DataLayersWriter;
        private readonly IntermediateDataLayerBuilder _DataLayerBuilder;

        #region Конструктор

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="template">Шаблон отчета для формирования документа.</param>
        /// <param name="dataSource">Источник данных.</param>
        /// <param name="mainObject">Главный объект.</param>
        /// <param name="builder">Построитель отчетов, породивший текущий построитель документа.</param>
        internal DocumentBuilder(Document template, DataSource dataSource, ProcessableObject mainObject, ReportBuilder builder)
        {
            // Every constructor argument is required; a null argument throws
            // ArgumentNullException.
            Template = template ?? throw new ArgumentNullException(nameof(template));
            MainObject = mainObject ?? throw new ArgumentNullException(nameof(mainObject));
            ReportBuilder = builder ?? throw new ArgumentNullException(nameof(builder));
            DataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));

            // Shared by the data layer builder, by every writer (through GetWriter) and by the
            // public state accessors.
            States = new ObjectProcessingStates();

            // The builder's events are captured here, once, at construction.
            _DataLayerBuilder = new IntermediateDataLayerBuilder(this)
            {
                Events = ReportBuilder.Events,

                ObjectProcessingStates = States
            };
            _DataLayersWriter = new IntermediateDataLayersWriter(this)
            {
                Events = ReportBuilder.Events
            };
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Построитель документа, создавший текущий построитель документа.
        /// </summary>
        public ReportBuilder ReportBuilder { get; }

        /// <summary>
        /// Шаблон отчета для формирования документа.
        /// </summary>
        public Document Template { get; }

        /// <summary>
        /// Главный объект.
        /// </summary>
        public ProcessableObject MainObject { get; }

        /// <summary>
        /// Сформированный документ.
        /// </summary>
        public Document Report { get; private set; }

        /// <summary>
        /// Источник данных.
        /// </summary>
        public DataSource DataSource { get; }

        /// <summary>
        /// Индекс первой страницы документа.
        /// </summary>
        internal int StartFirstPageIndex { get; set; }

        // Состояния обрабатываемых объектов.
        internal ObjectProcessingStates States { get; }

        #endregion

        #region Методы, публичные

        /// <summary>
        /// Устанавливает состояние обработки объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        /// <param name="state">Состояние обработки объекта.</param>
        public void SetObjectProcessingState(ProcessableObject obj, ObjectProcessingState state)
        {
            States.Set(obj, state);
        }

        /// <summary>
        /// Возвращает состояние обработки объекта.
        /// </summary>
        /// <param name="obj">Объект.</param>
        /// <returns>Состояние обработки объекта.</returns>
        public ObjectProcessingState GetObjectProcessingState(ProcessableObject obj)
        {
            return States.Get(obj);
        }

        #endregion

        #region Методы, внутренние

        /// <summary>
        /// Each call replaces Report. When a handler skips the document, Report stays empty, the
        /// after-build event is not raised and States is not cleared.
        /// </summary>
        internal void StartBuild(CancellationToken cancellationToken)
        {
            Report = Document.Create(DocumentType.Report);
            var eventArgs = new BeforeBuildDocumentEventArgs(this);
            ReportBuilder.Events.RaiseBeforeBuildDocument(eventArgs);

            if (eventArgs.SkipDocument)
            {
                ReportBuilder.Logger.Info(Resources.DocumentBuildCanceled);
                return;
            }

            // A requested first page outside the template is clamped: with 3 template pages, -1
            // becomes 0 and 5 becomes 2.
            if (eventArgs.FirstPageIndex < 0)
            {
                eventArgs.FirstPageIndex = 0;
            }
            if (eventArgs.FirstPageIndex >= Template.Pages.Count)
            {
                eventArgs.FirstPageIndex = Template.Pages.Count - 1;
            }

            BuildReport(eventArgs.FirstPageIndex, cancellationToken);

            // Замена выходных областей в таблицах.
            foreach (OutputArea area in Report.Pages.SelectMany(item => item.Elements.OfType<OutputArea>()).ToList())
            {
                // Output areas still on the pages after building are replaced by tables; the areas
                // are gathered into a list before any replacement starts.
                DocumentBuilderHelper.ReplaceOutputAreaToTable(area);
            }

            ReportBuilder.Events.RaiseAfterBuildDocument(new DocumentBuilderEventArgs(this));
            // Processing states are reset only after the after-build handlers have run.
            States.Clear();
        }

        #endregion

        #region Методы, служебные

        /// <summary>
        /// Throws OperationCanceledException on cancellation; it is checked at the start of each
        /// page and before each layer build, so cancellation takes effect between those steps.
        /// </summary>
        private static void CheckStopEvent(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
        }

        private void BuildReport(int firstPageIndex, CancellationToken cancellationToken)
        {
            IReadOnlyList<IntermediateDataLayer> dataLayers = BuildIntermediateDataLayers(cancellationToken);
            var outputAreaIds = Template.Pages.SelectMany(page => page.Elements.OfType<OutputArea>().Select(item => item.Id));
            // Only layers whose output model shares an output area id with a template page decide
            // the table path.
            List<IntermediateDataLayer> templateDataLayers = dataLayers.Where(dataLayer => dataLayer.OutputModel.OutputAreas.Intersect(outputAreaIds).Any()).ToList();

            if (templateDataLayers.Count != 0)
            {
                BuildTablesPages(templateDataLayers, firstPageIndex, cancellationToken);
            }
            else
            {
                BuildOrdinaryPages(firstPageIndex, cancellationToken);
            }
        }

        /// <summary>
        /// Создает страницы отчета для шаблонов без таблиц.
        /// </summary>
        private void BuildOrdinaryPages(int firstPageIndex, CancellationToken cancellationToken)
        {
            int pageIndex = firstPageIndex;
            // Loops while the main object is still unprocessed; a fill script or handler can end
            // it through SetObjectProcessingState. The default next page is the template's last
            // page, so with 3 pages from index 0 the loop fills page 0, then page 2, then stops
            // because index and next index match.
            while (GetObjectProcessingState(MainObject) == ObjectProcessingState.None)
            {
                CheckStopEvent(cancellationToken);

                Page templatePage = Template.Pages[pageIndex];
                Page page = Report.Pages.AddCopy(templatePage);
                // Ordinary pages carry no data layers in their event args.
                ReportBuilder.Events.RaiseBeforeFillPage(new BeforeFillPageEventArgs(this, page, null), templatePage);
                FillPage(page, templatePage);
                AfterFillPageEventArgs pageEventArgs = new AfterFillPageEventArgs(this, page, null)
                {
                    NextPageIndex = templatePage.Document.Pages.Count - 1,

                    DeleteCurrentPage = false
                };
                ReportBuilder.Events.RaiseAfterFillPage(pageEventArgs, templatePage);
                if (pageEventArgs.DeleteCurrentPage)
                {
                    Report.Pages.Remove(page);
                }

                // Stops when a handler breaks the document or the next page is the current one,
                // which would otherwise repeat forever.
                if (pageEventArgs.BreakDocument || pageIndex == pageEventArgs.NextPageIndex)
                {
                    break;
                }
                pageIndex = pageEventArgs.NextPageIndex;
            }

            // 38162: без этой строки возможен сценарий, когда страница строится пустой
            SetObjectProcessingState(MainObject, ObjectProcessingState.Processed);
        }

        /// <summary>
        /// Repeats pages until every layer has run out of tables or a handler stops. A page where
        /// no rows were written is deleted unless a handler overrides that. When the next page is
        /// the current one, that page repeats only while a remaining layer still targets one of its
        /// output areas; a one-page template can thus carry a long table over many copies.
        /// </summary>
        private void BuildTablesPages(IReadOnlyList<IntermediateDataLayer> dataLayers, int firstPageIndex, CancellationToken cancellationToken)
        {
            if (dataLayers == null)
            {
                throw new ArgumentNullException(nameof(dataLayers));
            }

            int pageIndex = firstPageIndex;
            var availableOutputAreaIds =
                Template.Pages.SelectMany(item => item.Elements.OfType<OutputArea>())
                .Select(item => item.Id);
            List<IntermediateDataLayer> templateDataLayers = dataLayers.Where(item =>
                item.OutputModel.OutputAreas.Intersect(availableOutputAreaIds).Any()).ToList();
            bool breakDocument = false;

            while (!breakDocument)
            {
                CheckStopEvent(cancellationToken);

                Page templatePage = Template.Pages[pageIndex];
                Page page = Report.Pages.AddCopy(templatePage);
                // Before-fill handlers get every layer passed in, not only those filtered for the
                // template.
                BeforeFillPageEventArgs beforeFillpageEventArgs = new BeforeFillPageEventArgs(this, page, dataLayers);

                ReportBuilder.Events.RaiseBeforeFillPage(beforeFillpageEventArgs, templatePage);
                bool pageIsFilled = FillPage(templatePage, page, templateDataLayers);
                // Exhausted layers are dropped, so breakDocument is true exactly when no layer has
                // tables left.
                templateDataLayers.RemoveAll(item => item.Tables.Count == 0);
                breakDocument = templateDataLayers.Any(item => item.Tables.Count != 0) == false;
                AfterFillPageEventArgs pageEventArgs = new AfterFillPageEventArgs(this, page, templateDataLayers)
                {
                    NextPageIndex = Template.Pages.Count - 1,

                    DeleteCurrentPage = !pageIsFilled,

                    BreakDocument = breakDocument
                };

                ReportBuilder.Events.RaiseAfterFillPage(pageEventArgs, templatePage);

                if (pageEventArgs.DeleteCurrentPage)
                {
                    Report.Pages.Remove(page);
                }

                // The handler's BreakDocument wins in either direction over the value computed
                // above.
                breakDocument = pageEventArgs.BreakDocument;
                if (pageIndex == pageEventArgs.NextPageIndex) // Защита от зацикливания, переход на тоже же место
                {
                    var currentPageAreasIds = templatePage.Elements.OfType<OutputArea>().Select(item => item.Id);
                    var templateAreasIds = templateDataLayers.SelectMany(item => item.OutputModel.OutputAreas);
                    breakDocument = breakDocument || (templateAreasIds.Intersect(currentPageAreasIds).Any() == false);
                }
                pageIndex = pageEventArgs.NextPageIndex;
            }

            // 38162: без этой строки возможен сценарий, когда страница строится пустой
            SetObjectProcessingState(MainObject, ObjectProcessingState.Processed);
        }

        /// <summary>
        /// Returns an empty list when the template has no output areas or no output model targets
        /// one.
        /// </summary>
        private IReadOnlyList<IntermediateDataLayer> BuildIntermediateDataLayers(CancellationToken cancellationToken)
        {
            List<IntermediateDataLayer> intermediateDataLayers = new List<IntermediateDataLayer>();
            List<Guid> templateOutputAreas =
                Template.Pages.SelectMany(page => page.Elements.OfType<OutputArea>())
                .Select(item => item.Id)
                .ToList();
            if (templateOutputAreas.Count == 0)
            {
                return intermediateDataLayers;
            }

            var outputModels = Template.TemplateData.OutputModels
                .Where(outputModel => outputModel.OutputAreas.Intersect(templateOutputAreas).Any()).ToList();
            if (outputModels.Count == 0)
            {
                return intermediateDataLayers;
            }

            foreach (var outputModel in outputModels)
            {
                CheckStopEvent(cancellationToken);

                // States are saved and restored around each build, so the states one layer build
                // leaves behind do not affect the next layer or the later page filling.
                var currentObjectsStates = States.Save();
                IntermediateDataLayer intermediateDataLayer = _DataLayerBuilder.Build(outputModel);
                States.Restore(currentObjectsStates);
                intermediateDataLayers.Add(intermediateDataLayer);
            }

            return intermediateDataLayers;
        }

        /// <summary>
        /// Reuses existing attributes or adds them; TemplateId is written as 32 hex digits without
        /// hyphens, the "N" format of Guid.
        /// </summary>
        private void FillPageTemplateAttributes(Page page, Page templatePage)
        {
            var attributes = page.Attributes;
            (attributes["TemplateId"] ?? attributes.Add("TemplateId", AttributeValueType.String))
                .Value = templatePage.Document.Id.ToString("N");
            (attributes["TemplateName"] ?? attributes.Add("TemplateName", AttributeValueType.String))
                .Value = templatePage.Document.Description.Name;
            (attributes["TemplatePageIndex"] ?? attributes.Add("TemplatePageIndex", AttributeValueType.Int))
                .Value = templatePage.Document.Pages.IndexOf(templatePage);
            (attributes["IsOperational"] ?? attributes.Add("IsOperational", AttributeValueType.Bool))
                .Value = DocumentBuilderHelper.IsTemplateOperational(Template);
        }

        /// <summary>
        /// Elements of the copy are matched to template elements by Id; only rectangles and tables
        /// are filled, other elements stay as copied.
        /// </summary>
        private void FillPage(Page page, Page template)
        {
            if (page == null || template == null) { return; }

            page.SetMainObject(MainObject);
            FillPageTemplateAttributes(page, template);
            foreach (PageElement templateElement in template.Elements)
            {
                PageElement element = page.Elements[templateElement.Id];
                switch (templateElement.Type)
                {
                    case PageElementType.Rectangle:
                        FillRectangle(element as Rectangle, templateElement as Rectangle, MainObject);
                        break;
                    case PageElementType.Table:
                        FillTable(element as Table, templateElement as Table, MainObject);
                        break;
                }
            }
        }

        /// <summary>
        /// The template page comes first here, unlike the other overload. Each output area becomes
        /// a table written from the first layer listing its id, and the result is true if any area
        /// received at least one row.
        /// </summary>
        private bool FillPage(Page templatePage, Page page, ICollection<IntermediateDataLayer> intermediateDataLayers)
        {
            FillPage(page, templatePage);
            OutputArea[] outputAreas = page.Elements.OfType<OutputArea>().ToArray();
            bool pageIsFilled = false;

            foreach (var outputArea in outputAreas)
            {
                Table outputAreaTable = DocumentBuilderHelper.ReplaceOutputAreaToTable(outputArea);
                IntermediateDataLayer intermediateDataLayer = intermediateDataLayers
                    .FirstOrDefault(item => item.OutputModel.OutputAreas.Contains(outputArea.Id));
                if (intermediateDataLayer == null || intermediateDataLayer.Tables.Count == 0)
                {
                    continue;
                }

                int numberOfWrittenRows = _DataLayersWriter.Write(intermediateDataLayer, outputAreaTable);
                if (numberOfWrittenRows != 0)
                {
                    pageIsFilled = true;
                }
            }

            return pageIsFilled;
        }

        /// <summary>
        /// Sets the source id first, then appends the OCL result to the copied text, then runs the
        /// fill script with the rectangle, its template and the object.
        /// </summary>
        private void FillRectangle(Rectangle rectangle, Rectangle template, ProcessableObject dataSource)
        {
            if (rectangle == null || template == null || dataSource == null)
            {
                return;
            }

            rectangle.Attributes.SetDataSourceId(dataSource.SourceId);
            var attribute = template.TemplateData.Attributes["Ocl"]?.Value as string;
            if (!string.IsNullOrEmpty(attribute))
            {
                rectangle.Text.Value += ReportBuilder.OclEngine.GetStringByOcl(attribute, dataSource);
            }
            if (!template.TemplateData.FillScriptFunction.IsEmpty)
            {
                ReportBuilder.ScriptEngine.Invoke(template.TemplateData.FillScriptFunction, rectangle, template, dataSource);
            }
        }

        /// <summary>
        /// Walks the template grid and indexes the copy with the same row and column positions;
        /// cells without template data are skipped.
        /// </summary>
        private void FillTable(Table table, Table template, ProcessableObject dataSource)
        {
            if (table == null || template == null || dataSource == null)
            {
                return;
            }

            for (int i = 0; i < template.Rows.Count; i++)
            {
                for (int j = 0; j < template.Columns.Count; j++)
                {
                    TableCell templateCell = template[i, j];
                    if (templateCell.TemplateData == null) { continue; }

                    TableCell cell = table[i, j];
                    var attribute = templateCell.TemplateData.Attributes["Ocl"]?.Value as string;
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        cell.Text.Value += ReportBuilder.OclEngine.GetStringByOcl(attribute, dataSource);
                    }

                    if (!templateCell.TemplateData.FillScriptFunction.IsEmpty)
                    {
                        ReportBuilder.ScriptEngine.Invoke(templateCell.TemplateData.FillScriptFunction, cell, templateCell, dataSource);
                    }

                    // Only cells that end up with text or an image are tagged with the source
                    // object id.
                    if (!cell.Text.IsEmpty || !cell.Image.IsEmpty)
                    {
                        cell.Attributes.SetDataSourceId(dataSource.SourceId);
                    }
                }
            }
        }

        #endregion
    }
}
