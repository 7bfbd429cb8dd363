/*
 * Builds sets of documents from templates and data. A data provider first supplies configuration,
 * parameters, templates and a data source, and a script engine is compiled from global and
 * template functions while the data source loads. Then one document is built for each template and
 * each matching object, and the whole set is rebuilt, up to a configured limit, until
 * meta-document output stops changing and page minimization completes. The built pages are matched
 * against previously issued page essentials and numbered by the FillPageNumbers script. They are
 * also recorded as change entries in the data tree and can be merged into one combined package
 * document. Scripts reach the builder through the "ReportBuilder" static field of the script
 * engine, and preparation must succeed before building because the build step relies on
 * ScriptEngine, Parameters, Templates and DataSource.
 */
using Welletec.ComplexValues;
using Welletec.Reports.Environment;
using Welletec.Reports.Scripting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Attribute = Welletec.Reports.Attribute;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Предоставляет функциональность по созданию комплектов документов
    /// на основе данных и шаблонов
    /// </summary>
    public class ReportBuilder : IDisposable
    {
        /// <summary>
        /// Guards against starting a second build while one runs; a start request made while it is
        /// set returns without doing anything.
        /// </summary>
        private bool _IsBusy;
        /// <summary>
        /// Set by Dispose(bool) on both the explicit and the finalizer path; once set, both public
        /// start methods throw ObjectDisposedException.
        /// </summary>
        private bool _IsDisposed;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ReportBuilder"/>
        /// </summary>
        public ReportBuilder()
        {
            // The OCL engine, logger, events and extensions are created once per builder and
            // handed this instance. Configuration, Parameters, Templates, DataSource and
            // ScriptEngine stay null until a preparation step fills them.
            OclEngine = new OclEngine(this);
            Logger = new Logger();

            Events = new ReportBuilderEvents(this);
            Extensions = new ReportBuilderExtensions(this);

            // Filled by MatchAndNumerateReports and read afterwards by FillActiveChanging,
            // FillChangeBlocks and the minimization check, so it describes only the most recent
            // build pass.
            MatchedPages = new List<MatchedPage>();
            _IsBusy = false;
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        ~ReportBuilder()
        {
            // Called from the finalizer with disposing false, so only the disposed flag is set and
            // the template and report documents are not touched here.
            Dispose(false);
        }

        /// <summary>
        /// Вспомогательный функционал по настройке процесса построения
        /// </summary>
        public ReportBuilderExtensions Extensions { get; }

        /// <summary>
        /// Перечень событий на этапах построения
        /// </summary>
        public ReportBuilderEvents Events { get; }

        /// <summary>
        /// Средства для протоколирования процесса работы построителя
        /// </summary>
        public Logger Logger { get; }

        /// <summary>
        /// Движок для обработки выражений, написанных на скриптовом языке
        /// </summary>
        /// <remarks>
        /// Формируется на этапе инициализации построителя и пополняется функциями,
        /// содержащимися в конфигурации и шаблонах
        /// </remarks>
        public ScriptEngine ScriptEngine { get; private set; }

        /// <summary>
        /// Воспомогательный движок для обработки выражений, 
        /// написанных на языке OCL
        /// </summary>
        public OclEngine OclEngine { get; }

        /// <summary>
        /// Параметры построения
        /// </summary>
        public ReportBuilderConfiguration Configuration { get; private set; }

        /// <summary>
        /// Дополнительные параметры построения, которые задаются пользователем
        /// </summary>
        /// <remarks>
        /// Пользовательские параметры могут изменять логику построения (например,
        /// режим формирования единого набора файлов, формирование брони листов
        /// и т.д.), а так же правила работы вспомогательного функциоанала из
        /// состава построителя
        /// </remarks>
        public ReportBuilderParameters Parameters { get; private set; }

        /// <summary>
        /// Перечень шаблонов документов
        /// </summary>
        public List<Document> Templates { get; private set; }

        /// <summary>
        /// Перечень сформированных комплектов документов
        /// </summary>
        public List<Document> Reports { get; private set; }

        /// <summary>
        /// Сформированный пакет документов
        /// </summary>
        public Document CombinedReport { get; private set; }

        /// <summary>
        /// Построитель документа
        /// </summary>
        public DocumentBuilder DocumentBuilder { get; private set; }

        /// <summary>
        /// Источник данных
        /// </summary>
        public DataSource DataSource { get; private set; }

        /// <summary>
        /// Перечень соответствий листов документов между собой
        /// </summary>
        internal List<MatchedPage> MatchedPages { get; }

        /// <summary>
        /// Освобождает кеш, используемый для составления комплектов документов,
        /// и сам построитель
        /// </summary>
        /// <remarks>
        /// После вызова данного метода построитель больше не сможет быть
        /// использован!
        /// </remarks>
        public void Dispose()
        {
            // Disposes the templates, reports and combined document. SuppressFinalize keeps the
            // finalizer from running again for an already released builder.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Синхронный запуск процесса построения с использованием заданного
        /// провайдера данных и без возможности прерывания выполнения.
        /// </summary>
        /// <param name="dataProvider">
        /// <see cref="IReportBuilderDataProvider"/> через который
        /// происходит обеспечение построителя входными данными.
        /// </param>
        public void StartBuild(IReportBuilderDataProvider dataProvider)
        {
            // Rejects use after disposal because the cached templates and reports have already
            // been released and cleared.
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // A call that arrives while another build holds the flag is dropped silently, with no
            // error and no log entry.
            if (_IsBusy)
            {
                return;
            }

            _IsBusy = true;
            // The sync path uses CancellationToken.None, so cancellation checks inside preparation
            // and building never fire. Failures are logged inside PrepareBuild, and the extra
            // error entry here marks that no building was attempted.
            if (PrepareBuild(dataProvider))
            {
                StartBuild(CancellationToken.None);
            }
            else
            {
                Logger.Error(Resources.PrepareBuildWasNotCompleted);
            }

            // Reached after both branches because PrepareBuild and the private StartBuild catch
            // their own exceptions, so the busy flag is released even when a build fails.
            _IsBusy = false;
        }

        /// <summary>
        /// Асинхронный запуск процесса построения с использованием заданного 
        /// провайдера данных и возможностью прерывания выполнения.
        /// </summary>
        /// <param name="dataProvider">
        /// <see cref="IReportBuilderDataProviderAsync"/> через который
        /// происходит обеспечение построителя входными данными.
        /// </param>
        /// <param name="cancellationToken">
        /// <see cref="CancellationToken"/> для прерывания выполнения задачи.
        /// </param>
        public async Task StartBuildAsync(IReportBuilderDataProviderAsync dataProvider, CancellationToken cancellationToken)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (_IsBusy)
            {
                return;
            }

            _IsBusy = true;
            // If the token is cancelled during preparation, PrepareBuildAsync returns false. The
            // caller then sees only the logged error below, not an OperationCanceledException.
            if (await PrepareBuildAsync(dataProvider, cancellationToken))
            {
                // Building runs on a thread-pool thread. The token is passed into StartBuild
                // rather than to Task.Run, so cancellation is handled inside the build (results
                // cleared, BuildCanceled raised) and does not surface from this await.
                await Task.Run(
                    () => StartBuild(cancellationToken));
            }
            else
            {
                Logger.Error(Resources.PrepareBuildWasNotCompleted);
            }

            _IsBusy = false;
        }

        /// <summary>
        /// Освобождает неуправляемые ресурсы
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Managed document resources are released only on the explicit Dispose path. A second
            // call does nothing more because _IsDisposed is already set. The null-conditional
            // calls cover a builder that was never prepared or built.
            if (!_IsDisposed && disposing)
            {
                Templates?.ForEach(template => template.Dispose());
                Templates?.Clear();

                Reports?.ForEach(report => report.Dispose());
                Reports?.Clear();

                CombinedReport?.Dispose();
                CombinedReport = null;
            }

            _IsDisposed = true;
        }

        /// <summary>
        /// Turns a cancellation request into OperationCanceledException. Each caller's catch blocks
        /// decide whether this ends the build quietly, clears results or is rethrown.
        /// </summary>
        private static void CheckStopEvent(CancellationToken cancellationToken) =>
            cancellationToken.ThrowIfCancellationRequested();

        /// <summary>
        /// Загрузка необходимых данных из источника и подготовка механизмов для построения
        /// </summary>
        /// <param name="dataProvider">Загрузчик данных для построения</param>
        /// <returns>Признак успешности загрузки всех данных</returns>
        private bool PrepareBuild(IReportBuilderDataProvider dataProvider)
        {
            // Synchronous preparation never observes cancellation; the token exists only so the
            // step sequence matches PrepareBuildAsync.
            var cancellationToken = CancellationToken.None;

            try
            {
                Events.RaiseBeforePrepareBuildEvent();

                Logger.Info(Resources.LoadBuildingParameters);
                Configuration = dataProvider.GetConfiguration(Logger);
                CheckStopEvent(cancellationToken);

                Parameters = dataProvider.GetParameters(Logger);
                CheckStopEvent(cancellationToken);

                Logger.Info(Resources.LoadingTemplates);
                // Configuration and Templates must be loaded before the script engine task starts,
                // because CreateScriptEngine reads both on a background thread.
                Templates = dataProvider.GetTemplates(Logger);
                CheckStopEvent(cancellationToken);

                var createScriptEngine = CreateScriptEngine;
                // Script compilation runs in parallel with loading the data source, which can be
                // the slowest provider call.
                var scriptEngineTask = Task.Run(createScriptEngine, cancellationToken);

                Logger.Info(Resources.FillingDataSource);
                DataSource = dataProvider.GetDataSource(Logger);
                CheckStopEvent(cancellationToken);

                Logger.Info(Resources.BuildingLibraryOfScripts);
                // GetAwaiter().GetResult() rethrows the task's original exception rather than an
                // AggregateException, so a ScriptCompilationException reaches its own catch block
                // below and each compiler error is logged.
                ScriptEngine = scriptEngineTask.GetAwaiter().GetResult();
                CheckStopEvent(cancellationToken);

                // Publishes this builder to scripts before the first script call, because the
                // tree-rebuild script may need access to the builder.
                ScriptEngine.SetStaticFieldValue("ReportBuilder", this);
                // The configuration-level rebuild script can replace the whole object tree; a null
                // result keeps the tree loaded from the provider.
                var tree = (ProcessableObjectTree)ScriptEngine.Invoke(Configuration.RebuildProcessableTreeScript,
                    DataSource.ObjectsTree) ?? DataSource.ObjectsTree;
                DataSource.ObjectsTree = tree;
                CheckStopEvent(cancellationToken);

                Logger.Info(Resources.PrepareReportBuilderExtensions);
                // Extensions are prepared last because their context may depend on the
                // configuration, parameters and tree loaded above.
                Extensions.PrepareBuild(dataProvider.GetExtensionsContext(Logger));
                CheckStopEvent(cancellationToken);

                Events.RaiseAfterPrepareBuildEvent();
                // True is returned only when every step has finished; any exception skips the
                // after-prepare event and leads to false.
                return true;
            }
            catch (OperationCanceledException)
            {
            }
            catch (ScriptCompilationException ex)
            {
                // Compilation failures are reported one error per log entry so every script error
                // is visible, not only the exception message.
                foreach (var error in ex.Errors)
                {
                    Logger.Error(error);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Асинхронная загрузка необходимых данных из источника и подготовка механизмов для построения
        /// </summary>
        /// <param name="dataProvider">Загрузчик данных для построения</param>
        /// <param name="cancellationToken">Маркер для прекращения выполнения</param>
        /// <returns>Признак успешности загрузки всех данных</returns>
        private async Task<bool> PrepareBuildAsync(IReportBuilderDataProviderAsync dataProvider, CancellationToken cancellationToken)
        {
            try
            {
                // The whole sequence runs on a thread pool thread. A token already cancelled
                // before Task.Run starts makes the await throw OperationCanceledException, which
                // is caught below and turned into false.
                return await Task.Run(async () =>
                {
                    Events.RaiseBeforePrepareBuildEvent();

                    Logger.Info(Resources.LoadBuildingParameters);
                    Configuration = await dataProvider.GetConfiguration(Logger, cancellationToken);
                    CheckStopEvent(cancellationToken);

                    Parameters = await dataProvider.GetParameters(Logger, cancellationToken);
                    CheckStopEvent(cancellationToken);

                    Logger.Info(Resources.LoadingTemplates);
                    Templates = await dataProvider.GetTemplates(Logger, cancellationToken);
                    CheckStopEvent(cancellationToken);

                    // Same order requirement as the sync path: configuration and templates must be
                    // assigned before the engine task captures them.
                    var createScriptEngine = CreateScriptEngine;
                    var scriptEngineTask = Task.Run(createScriptEngine, cancellationToken);

                    Logger.Info(Resources.FillingDataSource);
                    DataSource = await dataProvider.GetDataSource(Logger, cancellationToken);
                    CheckStopEvent(cancellationToken);

                    Logger.Info(Resources.BuildingLibraryOfScripts);
                    // Awaiting the task rethrows its original exception, so compilation errors
                    // reach the ScriptCompilationException handler.
                    ScriptEngine = await scriptEngineTask;
                    CheckStopEvent(cancellationToken);

                    ScriptEngine.SetStaticFieldValue("ReportBuilder", this);
                    var tree = (ProcessableObjectTree)ScriptEngine.Invoke(Configuration.RebuildProcessableTreeScript,
                        DataSource.ObjectsTree) ?? DataSource.ObjectsTree;
                    DataSource.ObjectsTree = tree;
                    CheckStopEvent(cancellationToken);

                    Logger.Info(Resources.PrepareReportBuilderExtensions);
                    var extensionsContext = await dataProvider.GetExtensionsContext(Logger, cancellationToken);
                    // The extensions context is awaited separately because the async provider
                    // returns it as a task.
                    Extensions.PrepareBuild(extensionsContext);
                    CheckStopEvent(cancellationToken);

                    Events.RaiseAfterPrepareBuildEvent();
                    return true;
                }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
            catch (ScriptCompilationException ex)
            {
                foreach (var error in ex.Errors)
                {
                    Logger.Error(error);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }

            return false;
        }

        private void StartBuild(CancellationToken cancellationToken)
        {
            try
            {
                // Results of a previous build are dropped so a failed or cancelled build leaves no
                // stale reports exposed.
                Reports = null;
                CombinedReport = null;

                ScriptEngine.SetStaticFieldValue("ReportBuilder", this);

                // Builds and numbers all reports, possibly several times, before any combining
                // happens.
                BuildReportsIteratively(cancellationToken);
                // Without package generation the build ends here. The static field is cleared
                // early because the shared reset at the end of the method is skipped by this
                // return.
                if (!Parameters.GeneratePackage) { ScriptEngine.SetStaticFieldValue("ReportBuilder", null); return; }

                Events.RaiseBeforeDocumentsCombine();
                // Every page of every report is copied into one new document in report order.
                // Cancellation is checked after each report, so a cancel leaves no partial package
                // (it is nulled in the handler).
                CombinedReport = Document.Create(DocumentType.E2);
                foreach (var report in Reports)
                {
                    foreach (var page in report.Pages)
                    {
                        CombinedReport.Pages.AddCopy(page);
                    }

                    CheckStopEvent(cancellationToken);
                }

                Events.RaiseAfterDocumentsCombine();
                Events.RaiseAfterBuildEvent();
            }
            catch (OperationCanceledException)
            {
                // A cancelled build exposes no results at all. BuildCanceled is raised only for
                // cancellation; other exceptions are logged with their inner message and raise no
                // event.
                Reports = null;
                CombinedReport = null;
                Events.RaiseBuildCanceledEvent();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex.InnerException?.Message);
            }

            // Detaches the builder from scripts after both successful and failed builds.
            ScriptEngine.SetStaticFieldValue("ReportBuilder", null);
        }

        /// <summary>
        /// Compiles one engine from the configuration's global scripts plus each template's
        /// functions. It reads Configuration and Templates, so it may only run after both are
        /// loaded.
        /// </summary>
        private ScriptEngine CreateScriptEngine()
        {
            var scriptsFactory = new ScriptsProjectFactory();
            var scriptEngineFactory = new ScriptEngineFactory(scriptsFactory);

            scriptsFactory.AddGlobalFunctions(Configuration.Scripts);
            foreach (var template in Templates)
            {
                scriptsFactory.AddTemplateFunctions(template);
            }

            return scriptEngineFactory.Create();
        }

        private void BuildReportsSet(CancellationToken cancellationToken)
        {
            // A new list is created on every iteration, so each pass of BuildReportsIteratively
            // starts from an empty set of reports.
            Reports = new List<Document>();
            Events.RaiseBeforeBuildEvent();

            // The shuffler adds reports into this same list, so insertion order and operational
            // merging decided there become the final report order.
            var reportsShuffler = new ReportsShuffler(Reports, DataSource.ObjectsTree, Parameters.OperationalPagesNumeration);
            foreach (var template in Templates)
            {
                CheckStopEvent(cancellationToken);

                // Each template works on its own copy of the tree, so one template's rebuild
                // script cannot change the data seen by another. External files are shared by
                // reference in a new dictionary.
                var dataSource = new DataSource { ObjectsTree = DataSource.ObjectsTree.Copy() };
                foreach (var file in DataSource.ExternalFiles)
                {
                    dataSource.ExternalFiles.Add(file.Key, file.Value);
                }

                try
                {
                    // Unlike the configuration-level script, the template-level rebuild also
                    // receives the template. A null result keeps the copied tree.
                    var rebuilded = (ProcessableObjectTree)ScriptEngine.Invoke(
                        template.TemplateData.RebuildProcessableTreeScript, dataSource.ObjectsTree, template);
                    if (rebuilded != null) dataSource.ObjectsTree = rebuilded;

                    var isOperational = DocumentBuilderHelper.IsTemplateOperational(template);
                    // Operational templates select objects by the operations filter and others by
                    // the DSE filter. Both are ';'-separated type lists with empty entries
                    // dropped, for example "A;;B" gives ["A","B"].
                    var filters = isOperational ?
                        Configuration.OperationsFilter.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) :
                        Configuration.DseFilter.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var mainObjects = new List<ProcessableObject>();
                    // Main objects are collected in tree traversal order. An object qualifies when
                    // the template is enabled for it and it is an instance of at least one filter
                    // type.
                    dataSource.ObjectsTree.Traverse(obj =>
                    {
                        var enabledInTemplate = DocumentBuilderHelper.IsTemplateEnabledForObject(template, obj);
                        if (enabledInTemplate && filters.Any(obj.IsInstanceOf))
                        {
                            mainObjects.Add(obj);
                        }
                    });

                    foreach (var mainObject in mainObjects)
                    {
                        CheckStopEvent(cancellationToken);

                        var documentBuilder = new DocumentBuilder(template, dataSource, mainObject, this);
                        // When a combined operational report for the same object already exists,
                        // this document is built from page index 1 and its pages are later
                        // appended to that report by the shuffler.
                        if (reportsShuffler.IsNeedSkipFirstPage(mainObject.SourceId, template))
                            documentBuilder.StartFirstPageIndex = 1;

                        var report = BuildReport(documentBuilder, cancellationToken);
                        reportsShuffler.Add(mainObject.SourceId, report, template);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A failure in one template is logged and the loop continues with the next
                    // template. Cancellation is rethrown above so it still stops the whole build.
                    Logger.Error(ex.Message, ex.InnerException?.Message);
                }
            }

            CheckStopEvent(cancellationToken);
            Events.RaiseAfterBuildEvent();

            // Attributes are added in one pass over all pages. For example, reports of 3 and 2
            // pages give each page total_pages equal to its own document's count (3 or 2), and in
            // package mode total_skv = 5 on every page.
            var pages = Reports.SelectMany(report => report.Pages).ToList();
            foreach (var page in pages)
            {
                page.Attributes.Add("total_pages", AttributeValueType.System_Integer).Value = page.Document.Pages.Count;
                if (Parameters.GeneratePackage)
                {
                    page.Attributes.Add("total_skv", AttributeValueType.System_Integer).Value = pages.Count;
                }
            }

            // First text pass fills every marker except page and through numbers, which do not
            // exist yet.
            FillTextValuesFromAttributesByMarkers(pages, true, "page_no", "skv_no");

            // Numbering depends on the page attributes above. FillActiveChanging reads
            // MatchedPages, which only MatchAndNumerateReports fills.
            MatchAndNumerateReports(cancellationToken);
            FillActiveChanging();

            // Second pass writes only page_no and skv_no, now set by MatchAndNumerateReports.
            FillTextValuesFromAttributesByMarkers(pages, false, "page_no", "skv_no");
            // метод должен вызываться в самом конце, иначе не будут учтены изменения в тхнологии и атрибутах листов
            // химическое этапирование может забанить лист и поменять порядковый номер листа,
            // список изменений может подтянуться к "правильному" листу
            Extensions.PagesMinimizationExtension.CheckMinimizedPages(MatchedPages);
        }

        private Document BuildReport(DocumentBuilder documentBuilder, CancellationToken cancellationToken)
        {
            // The builder is exposed through the DocumentBuilder property only while its document
            // is built, and cleared afterwards.
            DocumentBuilder = documentBuilder ?? throw new ArgumentNullException(nameof(documentBuilder));
            DocumentBuilder.StartBuild(cancellationToken);

            var report = DocumentBuilder.Report;
            DocumentBuilder = null;

            return report;
        }

        /// <summary>
        /// Copies page attribute values into text elements whose markers name those attributes.
        /// With excludeMarkers true the listed markers are skipped, and with false only they are
        /// used. An empty marker list uses all markers.
        /// </summary>
        private void FillTextValuesFromAttributesByMarkers(IReadOnlyList<Page> pages, bool excludeMarkers,
            params string[] exactMarkers)
        {
            foreach (var page in pages)
            {
                foreach (var markable in page.MarkableEntities)
                {
                    if (markable is not ITextContainer labelText) continue;
                    // Example: markers {"total_pages","page_no"} with exclusion of page_no and
                    // skv_no leave {"total_pages"}; with inclusion they leave {"page_no"}.
                    var markers = exactMarkers.Any()
                        ? excludeMarkers
                            ? markable.Markers.Except(exactMarkers)
                            : markable.Markers.Intersect(exactMarkers)
                        : markable.Markers;

                    if (!markers.Any()) continue;

                    var currentPageAttributes = page.Attributes;

                    // Для экземпляров листов, созданных минимизатором
                    if (Guid.TryParse(labelText.Text.Value, out var pageId))
                    {
                        // When the label's text is a page Id of another page in the list, values
                        // are taken from that page's attributes instead of the containing page.
                        var pageFromAnotherDocument = pages.FirstOrDefault(item => item.Id == pageId);
                        if (pageFromAnotherDocument != null) currentPageAttributes = pageFromAnotherDocument.Attributes;
                    }

                    foreach (var marker in markers)
                    {
                        // Only string, integer and double attributes are written. The first marker
                        // that matches one of them sets the text, and later markers are ignored.
                        if (currentPageAttributes[marker] is Welletec.Reports.StringAttribute ||
                            currentPageAttributes[marker] is IntegerAttribute || currentPageAttributes[marker] is DoubleAttribute)
                        {
                            labelText.Text.Value = currentPageAttributes[marker].Value.ToString();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches built pages to previously issued page essentials and fills page_no,
        /// PageEssentialsId and LriId. It can also fill skv_no for end-to-end numbering, and the
        /// final matches are stored in MatchedPages.
        /// </summary>
        private void MatchAndNumerateReports(CancellationToken cancellationToken)
        {
            MatchedPages.Clear();
            var previousEssentials = Extensions.TechEngineeringChangesExtension.PreviousEssentials;
            var minimizedPages = Extensions.PagesMinimizationExtension.MinimizedPages;

            var matched = PagesMatcher.MatchByDefault(Reports, previousEssentials.Pages, minimizedPages);
            CheckStopEvent(cancellationToken);
            // With nothing matched, or with no FillPageNumbers script in the configuration, the
            // method returns before MatchedPages is filled, so it stays empty.
            if (!matched.Any()) return;

            var fillPageNumbersFunction = Configuration.Scripts["FillPageNumbers"];
            if (fillPageNumbersFunction == null) return;

            var reissueCardHelper = new ReissueCardHelper(this);
            
            var allPagesReissued = Parameters.GeneratePackage && reissueCardHelper.IsAllPagesReissued(matched);

            foreach (var report in Reports)
            {
                var pages = matched.Where(item => report.Pages.Contains(item.Page)).ToList();
                var relatedPages = DocumentBuilderHelper.GetRelatedPages(report, matched).ToList();
                var allRelatedReissued = !Parameters.GeneratePackage && reissueCardHelper.IsAllPagesReissued(relatedPages);

                // The array has one slot per page of the report. Only the first pages.Count slots
                // receive previous numbers or empty strings, and the rest stay null.
                var pageNumbers = new string[report.Pages.Count];
                for (var i = 0; i < pages.Count; i++)
                {
                    var item = pages[i];
                    // A page keeps its previous number only if its essentials are active and
                    // nothing is being reissued. Otherwise it gets an empty slot for the script to
                    // number, and a new 32-digit "N"-format Guid as its essentials id.
                    var isActivePage = !allPagesReissued && !allRelatedReissued &&
                        item.Essentials is { IsActive: true };
                    pageNumbers[i] = isActivePage ? item.Essentials.PageNumber : string.Empty;

                    var essentialsId = isActivePage ? item.Essentials.Id : Guid.NewGuid().ToString("N");
                    item.Page.Attributes.Add("PageEssentialsId", AttributeValueType.System_String).Value = essentialsId;

                    // Active pages keep their previous changes-list id. Other pages take the id
                    // from GetChangesListId, which finds the first page of the same document
                    // already carrying LriId, so later pages of a document share one value.
                    var changesListId = isActivePage ? item.Essentials.ChangesListId : GetChangesListId(item.Page);
                    item.Page.Attributes.Add("LriId", AttributeValueType.System_String).Value = changesListId;
                }

                // Numbers of banned previous pages are passed to the script along with start value
                // 1. When all related pages are reissued, none are banned.
                var bannedPages = allRelatedReissued ? Array.Empty<IPageEssentials>() : reissueCardHelper.GetBannedPages(relatedPages);
                
                ScriptEngine.Invoke(fillPageNumbersFunction, pageNumbers,
                    1, bannedPages.Select(item => item.PageNumber).ToArray());

                // Values are read back from the same array passed to the script, so any numbers
                // the script assigns must be written into it in place.
                for (var i = 0; i < pages.Count; i++)
                {
                    pages[i].Page.Attributes.Add("page_no", AttributeValueType.System_String).Value = pageNumbers[i];
                }
            }

            // Pages are matched again now that page_no exists, so statuses reflect the new
            // numbering.
            matched = PagesMatcher.MatchByPageNumber(Reports, previousEssentials.Pages);
            CheckStopEvent(cancellationToken);

            if (!Parameters.GeneratePackage)
            {
                foreach (var report in Reports)
                {
                    var usedPages = DocumentBuilderHelper.GetRelatedPages(report, matched).ToList();
                    // When every related page of a report is reissued, its deleted entries are
                    // dropped and all its other entries are marked Changed.
                    if (Parameters.GeneratePackage || !reissueCardHelper.IsAllPagesReissued(usedPages)) continue;

                    matched.RemoveAll(item => usedPages.Contains(item) && item.Status == PageStatus.Deleted);
                    usedPages.ForEach(item => item.Status = PageStatus.Changed);
                }
            }

            // Through numbering across the whole package follows the same scheme as page numbers,
            // with the configured start value and banned through numbers. Entries without a built
            // page are left out of numbering.
            if (Parameters.GeneratePackage && Parameters.EndToEndNumbering)
            {
                var validMatched = matched.Where(item => item.Page != null).ToList();
                var bannedPages = allPagesReissued ? Array.Empty<IPageEssentials>() : reissueCardHelper.GetBannedPages(matched);
                var pageNumbers = new string[validMatched.Count];

                for (var i = 0; i < validMatched.Count; i++)
                {
                    var item = validMatched[i];
                    pageNumbers[i] = !allPagesReissued && item.Essentials is { IsActive: true } ?
                        item.Essentials.PageThroughNumber : string.Empty;
                }

                ScriptEngine.Invoke(fillPageNumbersFunction, pageNumbers, Parameters.EndToEndNumberingStart, 
                    bannedPages.Select(item => item.PageThroughNumber).ToArray());

                for (var i = 0; i < validMatched.Count; i++)
                {
                    validMatched[i].Page.Attributes.Add("skv_no",
                        AttributeValueType.System_String).Value = pageNumbers[i];
                }

                // Final matching by through number replaces the page-number matching when
                // end-to-end numbering is used.
                matched = PagesMatcher.MatchByPageThroughNumber(Reports, previousEssentials.Pages);
            }

            // Entries with neither a built page nor previous essentials carry no information and
            // are removed.
            matched.RemoveAll(item => item.Page == null && item.Essentials == null);

            if (allPagesReissued)
            {
                // When the whole package is reissued, deleted entries are dropped and every
                // remaining entry is marked Changed.
                matched.RemoveAll(item => item.Status == PageStatus.Deleted);
                matched.ForEach(item => item.Status = PageStatus.Changed);
            }

            // Для обычной печати Lri_id = key документа, для печати реконструкции это atr_LriId из БД EssentialsList
            string GetChangesListId(Page page)
            {
                // On first use within a document no page has LriId yet, so the document Id in "N"
                // format is returned; pages of that document processed later then find this value.
                var onePage = page.Document.Pages.FirstOrDefault(item => item.Attributes.Contains("LriId"));
                if (onePage == null)
                    return page.Document.Id.ToString("N");

                return (string)onePage.Attributes["LriId"].Value;
            }

            MatchedPages.AddRange(matched);
        }

        /// <summary>
        /// Rebuilds the children of the active-changing object in the data tree from MatchedPages,
        /// one "changing_page" object per page whose status is not Unchanged.
        /// </summary>
        private void FillActiveChanging()
        {
            // Without an active-changing object in the tree, nothing is recorded.
            var activeChanging = DocumentBuilderHelper.GetActiveChanging(DataSource.ObjectsTree);
            if (activeChanging == null) return;

            // Children are copied to a list first so removal does not change the collection being
            // enumerated.
            foreach (var item in activeChanging.Children.ToList())
                activeChanging.Children.Remove(item);

            foreach (var item in MatchedPages.Where(item => item.Status != PageStatus.Unchanged))
            {
                var obj = new ProcessableObject("changing_page", DataSource.ObjectsTree);

                // Deleted entries have no built page, so values fall back to the previous
                // essentials, and missing through numbers and changes-list ids become empty
                // strings.
                var pageNo = (string)item.Page?.Attributes["page_no"].Value ?? item.Essentials.PageNumber;
                var skvNo = (string)item.Page?.Attributes["skv_no"]?.Value ?? item.Essentials?.PageThroughNumber ?? string.Empty;
                var pageId = (string)item.Page?.Attributes["PageEssentialsId"].Value ?? item.Essentials?.Id;
                var lriId = (string)item.Page?.Attributes["LriId"]?.Value ?? item.Essentials?.ChangesListId ?? string.Empty;

                // Encodes Changed, Added and Deleted as 0, 1 and 2. Any other status makes the
                // switch expression throw SwitchExpressionException.
                var pageStatus = item.Status switch
                {
                    PageStatus.Changed => 0,
                    PageStatus.Added => 1,
                    PageStatus.Deleted => 2
                };

                obj.Attributes.Add(new ProcessableObjectAttribute("page_no",
                    new StringValue { Value = pageNo }));
                obj.Attributes.Add(new ProcessableObjectAttribute("skv_no",
                    new StringValue { Value = skvNo }));
                obj.Attributes.Add(new ProcessableObjectAttribute("page_status",
                    new IntegerValue { Value = pageStatus }));
                obj.Attributes.Add(new ProcessableObjectAttribute("page_id",
                    new StringValue { Value = pageId }));
                obj.Attributes.Add(new ProcessableObjectAttribute("lri_id",
                    new StringValue { Value = lriId }));

                activeChanging.Children.Add(obj);
            }
        }
        
        /// <summary>
        /// Заменяет таблицу изменений в объединенных документах на БВИ.
        /// Должно выполняться после построения всех комплектов и настройки выравнивания таблицы на разворотах!
        /// </summary>
        private void FillChangeBlocks()
        {
            // Runs only when the FillChangesBlocks parameter is set; it is called after the
            // iterative build, when every matched page is final.
            if (!Parameters.FillChangesBlocks)
            {
                return;
            }

            // The row structure is a ';'-separated list. Each entry is trimmed, and a list whose
            // entries are all blank only logs a warning.
            var structure = Configuration.ChangeBlockRowStructure.Split(';');
            if (!structure.Any() || structure.All(string.IsNullOrWhiteSpace))
            {
                Logger.Warn("Структура строки БВИ не заполнена");
                return;
            }

            for (var i = 0; i < structure.Length; i++)
            {
                structure[i] = structure[i].Trim();
            }

            var changeBlocksFiller = new ChangeBlocksFiller(this, structure);
            // Deleted entries are skipped because they refer to pages that are not in the built
            // reports.
            foreach (var matchedPage in MatchedPages.Where(matchedPage => matchedPage.Status != PageStatus.Deleted))
            {
                changeBlocksFiller.Fill(matchedPage.Page);
            }
        }

        /// <summary>
        /// Builds the whole report set up to MaxBuildIterationsCount times. After each unfinished
        /// pass the iterative-building extension takes state from this builder for the next pass,
        /// and a count of zero or less builds nothing.
        /// </summary>
        private void BuildReportsIteratively(CancellationToken cancellationToken)
        {
            // Two report lists are equal when they have the same number of reports, each report
            // has the same page count, and the pages at each index have equal hashes.
            bool IsEquals(IReadOnlyList<Document> oldReports, IReadOnlyList<Document> newReports)
            {
                if (oldReports.Count != newReports.Count)
                    return false;

                for (var i = 0; i < oldReports.Count; i++)
                {
                    var oldReport = oldReports[i];
                    var newReport = newReports[i];

                    if (oldReport.Pages.Count != newReport.Pages.Count)
                        return false;

                    for (var j = 0; j < oldReport.Pages.Count; j++)
                    {
                        var oldPage = oldReport.Pages[j];
                        var newPage = newReport.Pages[j];

                        // Hashes are computed on demand and cached on the page attributes, so each
                        // page is hashed at most once across comparisons.
                        if (oldPage.Attributes.GetHash() == null)
                        {
                            oldPage.Attributes.SetHash(HashCalculator.Calculate(oldPage));
                        }

                        var oldHash = oldPage.Attributes.GetHash();
                        var newHash = newPage.Attributes.GetHash();

                        if (newHash == null)
                        {
                            newPage.Attributes.SetHash(HashCalculator.Calculate(newPage));
                        }

                        newHash = newPage.Attributes.GetHash();

                        if (!oldHash.SequenceEqual(newHash))
                            return false;
                    }
                }

                return true;
            }

            var iterativeBuilding = Extensions.IterativeBuildingExtension;
            
            bool IsBuildCompleted()
            {
                // The comparison is needed only with meta templates, whose output can depend on
                // the previous iteration; without them only minimization decides completion.
                var hasMetaDocuments = Templates.Any(DocumentBuilderHelper.IsMetaTemplate);
                
                if (hasMetaDocuments && !IsEquals(iterativeBuilding.PreviousIterationReports, Reports))
                {
                    return false;
                }

                if (!Extensions.PagesMinimizationExtension.IsMinimizationCompleted()) return false;
                return true;
            }
            
            // When the limit is reached without completion, the last pass's reports are kept as
            // the result.
            for (var i = 1; i <= iterativeBuilding.MaxBuildIterationsCount; i++)
            {
                BuildReportsSet(cancellationToken);

                if (IsBuildCompleted())
                    break;
                
                iterativeBuilding.FillFromReportBuilder();
            }

            Events.RaiseAfterIterativeBuildEvent();
            // Change blocks are filled once after the final pass, when matching and numbering no
            // longer change.
            FillChangeBlocks();
        }

        private void LoggingPagesInfo()
        {
            Guid GetTemplateId(Page page) =>
                Guid.Parse(page.Attributes.Get<string>("TemplateId"));
            Document GetTemplate(Guid templateId)
            {
                try
                {
                    return null;
                }
                catch
                {
                    return null;
                }
            }

            // Nothing is logged when there are no previously issued pages to compare with.
            if (!Extensions.TechEngineeringChangesExtension.PreviousEssentials.Pages.Any()) return;

            // Maps each operation's SourceId to its OperationIndex text, which is added to a line
            // only for pages whose DataSourceId is in the map.
            var operationalDescriptions = new Dictionary<string, string>();
            if (Templates.Any(DocumentBuilderHelper.IsTemplateOperational))
            {
                foreach (var operation in DataSource.ObjectsTree.FindInstancesOf(Configuration.OperationsFilter))
                {
                    operationalDescriptions[operation.SourceId] = operation.Attributes["OperationIndex"]?.Value.ToString() ?? string.Empty;
                }
            }

            var stringBuilder = new System.Text.StringBuilder();
            // Writes one warning per changed, added or deleted page, starting with the through
            // number when end-to-end numbering is on, followed by the page number in parentheses
            // and a status word.
            foreach (var matched in MatchedPages.Where(matchedPage => matchedPage.Status != PageStatus.Unchanged))
            {
                stringBuilder.Append("Лист");

                if (Parameters.EndToEndNumbering)
                {
                    var skv = matched.Page?.Attributes.Get<string>("skv_no") ?? matched.Essentials.PageThroughNumber;
                    stringBuilder.Append($" {skv}");
                }

                var page = matched.Page?.Attributes.Get<string>("page_no") ?? matched.Essentials.PageNumber;
                stringBuilder.Append($" ({page})");

                // Unchanged entries are filtered out above; any status other than the three listed
                // makes the switch throw.
                var status = matched.Status switch
                {
                    PageStatus.Added => "новый",
                    PageStatus.Deleted => "аннулирован",
                    PageStatus.Changed => "изменен"
                };
                stringBuilder.Append($" {status}");
                
                // Не нужна информация о типе и наборе для листа со второй конкатенацией
                if (!Parameters.EndToEndNumbering || !Parameters.GeneratePackage)
                {
                    Document template = GetTemplate(matched.Page != null ? GetTemplateId(matched.Page) : matched.Essentials.TemplateId);
                    // Для метадокументов сквозная нумерация не участвует, поэтому информацию о типе здесь берем из первого листа документа и набора
                    if (template != null && DocumentBuilderHelper.IsMetaTemplate(template) && matched.Page != null)
                    {
                        template = GetTemplate(GetTemplateId(matched.Page.Document.Pages.First()));
                    }

                    if (template != null)
                    {
                        var name = template.Description.Attributes.Get<string>("Type");
                        stringBuilder.Append($", {name}");

                        var dataSourceId = matched.Page?.Attributes.Get<string>("DataSourceId");
                        if (dataSourceId != null && operationalDescriptions.TryGetValue(dataSourceId, out var operationIndex))
                        {
                            stringBuilder.Append($" {operationIndex}");
                        }
                    }
                }

                Logger.Warn(stringBuilder.ToString());
                // One buffer is reused for all lines, so it is cleared after each warning.
                stringBuilder.Clear();
            }
        }

        /// <summary>
        /// Places each built report in the shared result list. Operational reports from relocatable
        /// templates are kept in object-tree order, and when combining is on, later reports for the
        /// same object are merged into that object's first report.
        /// </summary>
        private sealed class ReportsShuffler
        {
            private readonly List<Document> _Reports;
            private readonly List<string> _OrderedObjectSourceIds;
            private readonly bool _IsCombineOperationalDocumentsEnabled;
            private readonly Dictionary<string, Document> _OperationalMainReports;

            public ReportsShuffler(List<Document> reports, ProcessableObjectTree tree,
                bool isCombineOperationalDocumentsEnabled)
            {
                _Reports = reports;
                _IsCombineOperationalDocumentsEnabled = isCombineOperationalDocumentsEnabled;
                _OperationalMainReports = new Dictionary<string, Document>();
                _OrderedObjectSourceIds = new List<string>();
                // Records SourceIds in tree traversal order; this order decides where new
                // operational reports are inserted.
                tree.Traverse(o => _OrderedObjectSourceIds.Add(o.SourceId));
            }

            public void Add(string dataSourceId, Document report, Document template)
            {
                // Relocatable operational reports go through the ordering and merging logic. Other
                // non-empty reports are appended in build order, and null or pageless reports are
                // dropped.
                if (DocumentBuilderHelper.IsTemplateOperational(template) && IsRelocatable(template))
                {
                    AddOperational(dataSourceId, report);
                    return;
                }

                if (report != null && report.Pages.Any())
                {
                    _Reports.Add(report);
                }
            }

            public bool IsNeedSkipFirstPage(string dataSourceId, Document template)
            {
                // True only when combining is on, the template is relocatable and operational, a
                // main report already exists for the object and the template has more than one
                // page.
                return _IsCombineOperationalDocumentsEnabled
                    && IsRelocatable(template)
                    && DocumentBuilderHelper.IsTemplateOperational(template)
                    && _OperationalMainReports.ContainsKey(dataSourceId)
                    && template.Pages.Count > 1;
            }

            private static bool IsRelocatable(Document template)
            {
                // Only a boolean true value counts; a missing attribute or a value of another type
                // means not relocatable.
                var attributeValue = template.Description.Attributes["IsRelocatable"]?.Value;
                return attributeValue is bool && (bool) attributeValue;
            }

            private void AddOperational(string dataSourceId, Document report)
            {
                if (report == null || !report.Pages.Any()) return;

                // With combining on, the report's pages are copied into the object's main report
                // and the report itself is not added to the list.
                if (_OperationalMainReports.ContainsKey(dataSourceId) && _IsCombineOperationalDocumentsEnabled)
                {
                    var mainReport = _OperationalMainReports[dataSourceId];
                    foreach (var page in report.Pages)
                    {
                        mainReport.Pages.AddCopy(page);
                    }
                    return;
                }

                var newReportIndex = GetInsertIndex();
                _Reports.Insert(newReportIndex, report);
                // The new report becomes the object's main report; without combining, each later
                // report for the same object replaces the previous one here.
                _OperationalMainReports[dataSourceId] = report;

                int GetInsertIndex()
                {
                    // An existing main report for the object means the new one is placed right
                    // after it. Otherwise it goes before the first main report whose object comes
                    // later in tree order.
                    if (!_Reports.Any()) return 0;

                    if (_OperationalMainReports.ContainsKey(dataSourceId))
                    {
                        var existingReport = _OperationalMainReports[dataSourceId];
                        return _Reports.IndexOf(existingReport) + 1;
                    }

                    // Example: tree order [A, B, C] with main reports for A at index 0 and C at
                    // index 2. Adding B gives dataSourceIndex 1, only C comes later, so the index
                    // is min(Count, 2) = 2 and B is inserted before C.
                    var dataSourceIndex = _OrderedObjectSourceIds.IndexOf(dataSourceId);
                    var index = _Reports.Count; // добавляем в конец набора
                    foreach (var pair in _OperationalMainReports
                        .Where(item => _OrderedObjectSourceIds.IndexOf(item.Key) > dataSourceIndex))
                    {
                        index = Math.Min(index, _Reports.IndexOf(pair.Value));
                    }

                    return index;
                }
            }
        }
    }
}
