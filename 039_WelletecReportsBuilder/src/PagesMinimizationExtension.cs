/*
 * Aligns a new report build with the page breaks recorded for a previous build. While a data layer
 * is filled, ArrangeWraps finds in the new intermediate tables the row and cell text positions
 * where each stored previous page began, splits the tables there and forces a new page at each
 * split. LinksDataStorage then chains each split table to a snapshot copy, to the report Table
 * filled from it and to the previous page's essentials. After each page is filled, a page whose
 * linked tables all lead to one previous page is recorded in MinimizedPages. CheckMinimizedPages
 * then tries to move such a page's data onto a neighbouring page, adding previous pages that can
 * no longer be kept to _IgnoredPages, and IsMinimizationCompleted reports true once no recorded
 * page's essentials are in that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Extensions;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Расширение, оптимизирующее перепечатку страниц.
    /// </summary>
    public class PagesMinimizationExtension
    {
        /// <summary>
        /// Name of the template attribute that can switch the behaviour off for a single template;
        /// IsActive treats a missing attribute as enabled.
        /// </summary>
        private const string TEMPLATE_ATTRIBUTE_NAME = "minimize_reprinted_pages";
        private readonly ReportBuilder _ReportBuilder;
        private readonly LinksDataStorage _LinksDataStorage;
        /// <summary>
        /// Snapshot of the builder's processing states taken in OnBeforeFillDataLayer and read by
        /// ArrangeWraps in OnAfterFillDataLayer, so wrap search replays the layer from the states
        /// it started with.
        /// </summary>
        private readonly ObjectProcessingStates _States;
        /// <summary>
        /// Filled pages mapped to the single previous page their content was aligned to; rebuilt on
        /// every OnBeforeBuild.
        /// </summary>
        private readonly Dictionary<Page, PageEssentials> _MinimizedPages;
        /// <summary>
        /// Previous pages that are excluded from alignment. OnBeforeBuild does not clear this set,
        /// so exclusions added by CheckMinimizedPages and OnAfterFillDataLayer carry into any later
        /// build until PrepareBuild clears it.
        /// </summary>
        private readonly HashSet<PageEssentials> _IgnoredPages;

        internal PagesMinimizationExtension(ReportBuilder reportBuilder)
        {
            _ReportBuilder = reportBuilder ?? throw new ArgumentNullException(nameof(reportBuilder));
            _LinksDataStorage = new LinksDataStorage();
            _States = new ObjectProcessingStates();
            _IgnoredPages = new HashSet<PageEssentials>();
            _MinimizedPages = new Dictionary<Page, PageEssentials>();
        }

        /// <summary>
        /// Включено/выключено ли расширение.
        /// </summary>
        public bool IsEnabled { get; set; }

        internal IReadOnlyDictionary<Page, PageEssentials> MinimizedPages => _MinimizedPages;

        /// <summary>
        /// Must run before a build starts. Each handler is removed before it is added, so calling
        /// this several times never leaves a handler subscribed twice.
        /// </summary>
        internal void PrepareBuild(ExtensionsContext context)
        {
            // Overwrites any value set on IsEnabled earlier with the configuration flag.
            IsEnabled = _ReportBuilder.Configuration.MinimizeReprintedPages;
            _IgnoredPages.Clear();

            _ReportBuilder.Events.BeforeBuild -= OnBeforeBuild;
            _ReportBuilder.Events.BeforeBuild += OnBeforeBuild;

            _ReportBuilder.Events.AfterFillPage -= OnAfterFillPage;
            _ReportBuilder.Events.AfterFillPage += OnAfterFillPage;

            _ReportBuilder.Events.BeforeFillReportTable -= OnBeforeFillReportTable;
            _ReportBuilder.Events.BeforeFillReportTable += OnBeforeFillReportTable;

            _ReportBuilder.Events.BeforeFillDataLayer -= OnBeforeFillDataLayer;
            _ReportBuilder.Events.BeforeFillDataLayer += OnBeforeFillDataLayer;

            _ReportBuilder.Events.AfterFillDataLayer -= OnAfterFillDataLayer;
            _ReportBuilder.Events.AfterFillDataLayer += OnAfterFillDataLayer;
        }

        /// <summary>
        /// For each recorded page still in play, looks for a neighbour page that can take all its
        /// data; when one is found, both pages' previous essentials are excluded so a following
        /// build does not align to them again.
        /// </summary>
        internal void CheckMinimizedPages(IReadOnlyList<MatchedPage> matchedPages)
        {
            if (!IsEnabled || !_MinimizedPages.Any())
                return;

            // Pages already chosen as a destination in this pass; a page can receive the data of
            // only one other page.
            List<Page> lockedPages = new List<Page>();
            foreach (MatchedPage item in matchedPages)
            {
                if (item.Page == null)
                    continue;

                Page currentPage = item.Page;
                if (!_MinimizedPages.ContainsKey(currentPage))
                    continue;

                PageEssentials pageEssentials = _MinimizedPages[currentPage];
                if (_IgnoredPages.Contains(pageEssentials))
                    continue;

                // The neighbour before the page is tried first; the following page is used when
                // there is no previous one or the data does not fit there.
                Page neighbourPage = currentPage.Document.Pages.PreviousOrDefault(currentPage);

                if (neighbourPage == null)
                    neighbourPage = currentPage.Document.Pages.NextOrDefault(currentPage);

                // A null neighbour fails IsDataFitsOnPage, so a page with no neighbours is
                // skipped.
                if (lockedPages.Contains(neighbourPage) || !IsDataFitsOnPage(currentPage, neighbourPage))
                {
                    neighbourPage = currentPage.Document.Pages.NextOrDefault(currentPage);

                    if (lockedPages.Contains(neighbourPage) || !IsDataFitsOnPage(currentPage, neighbourPage))
                        continue;
                }

                // The source page's previous essentials are excluded, and so are the destination's
                // if it was also a recorded page, because its content will change.
                _IgnoredPages.Add(pageEssentials);
                lockedPages.Add(neighbourPage);

                if (_MinimizedPages.ContainsKey(neighbourPage))
                    _IgnoredPages.Add(_MinimizedPages[neighbourPage]);
            }

            // Deleted pages are excluded only in a pass where no page found a destination.
            if (lockedPages.Any())
                return;

            foreach (MatchedPage item in matchedPages.Where(item => item.Status == PageStatus.Deleted && item.Essentials != null))
                _IgnoredPages.Add(item.Essentials);
        }

        /// <summary>
        /// True when minimization is off, nothing was recorded, or no recorded page's essentials
        /// were excluded; false means at least one aligned page had to be given up after it was
        /// built.
        /// </summary>
        internal bool IsMinimizationCompleted()
        {
            if (!IsEnabled || !_MinimizedPages.Any())
                return true;

            return !_MinimizedPages.Values.Intersect(_IgnoredPages).Any();
        }

        /// <summary>
        /// Decides whether every non-empty table on sourcePage can be appended to the matching
        /// table on destinationPage. Both pages must come from the same template and data source,
        /// and each source output area needs a free destination area of the same output model whose
        /// table has room for the predicted rows.
        /// </summary>
        private bool IsDataFitsOnPage(Page sourcePage, Page destinationPage)
        {
            // Reads the number of rows already written into a table; a missing attribute or a null
            // value counts as 0.
            int GetWritedRows(Table table) => 
                (int?)((PageElement)table).Attributes["WritedRowsCount"]?.Value ?? 0;

            if (destinationPage == null)
                return false;

            // Only recorded pages have the stored intermediate table and states that the row
            // prediction below needs.
            if (!_MinimizedPages.ContainsKey(sourcePage))
                return false;

            string sourceTemplateId = (string)sourcePage.Attributes["TemplateId"].Value;
            string sourceDataSourceId = (string)sourcePage.Attributes["DataSourceId"].Value;
            string destinationTemplateId = (string)destinationPage.Attributes["TemplateId"].Value;
            string destinationDataSourceId = (string)destinationPage.Attributes["DataSourceId"].Value;

            if (sourceTemplateId != destinationTemplateId || sourceDataSourceId != destinationDataSourceId)
                return false;

            // Destination output areas still free; each one is removed once a source area has been
            // assigned to it.
            List<OutputArea> availableOutputAreas = GetTemplatePage(destinationPage).Elements.OfType<OutputArea>().ToList();

            if (!availableOutputAreas.Any())
                return false;

            Page templatePage = GetTemplatePage(sourcePage);
            foreach (OutputArea outputArea in templatePage.Elements.OfType<OutputArea>())
            {
                // The source area's output model decides which destination areas may receive its
                // rows.
                OutputModel outputModel = templatePage.Document.TemplateData.OutputModels.FirstOrDefault(
                    item => item.OutputAreas.Contains(outputArea.Id));

                if (outputModel == null)
                    return false;

                // Report tables are matched to template output areas by position and size, using
                // IsRectsEquals tolerance.
                Table sourceTable = sourcePage.Elements.OfType<Table>().FirstOrDefault(
                    item => Tools.IsRectsEquals(item.Bounds, outputArea.Bounds));

                if (sourceTable == null)
                    return false;

                // An empty source table needs no room, so it uses up no destination area.
                if (GetWritedRows(sourceTable) == 0)
                    continue;

                OutputArea destinationOutputArea = availableOutputAreas.FirstOrDefault(
                    item => outputModel.OutputAreas.Contains(item.Id));

                if (destinationOutputArea == null)
                    return false;

                Table destinationTable = destinationPage.Elements.OfType<Table>().First(
                    item => Tools.IsRectsEquals(item.Bounds, destinationOutputArea.Bounds));

                int destinationWritedRows = GetWritedRows(destinationTable);

                // A destination table whose written row count already equals its row count has no
                // free rows.
                if (destinationWritedRows == destinationTable.Rows.Count)
                    return false;

                // Both values were stored in OnBeforeFillReportTable for this report table: the
                // snapshot copy of its intermediate table and the processing states at the moment
                // its filling began.
                IntermediateTable sourceIntermediateTable = _LinksDataStorage.GetIntermediateTable(sourceTable);
                ObjectProcessingStates states = _LinksDataStorage.GetStates(sourceTable);

                // Writes into an unbounded temporary table with no row limit, so the result is the
                // full row count of the source intermediate table together with every later table
                // of its layer.
                int fullRowsCountPrediction = Tools.FillVirtualTable(
                    Tools.CreateTempTable(destinationOutputArea), ref sourceIntermediateTable, states, int.MaxValue);

                // Example: a 30-row destination with 18 rows written fits a prediction of 10 rows
                // (28 ≤ 30) but not one of 13 rows (31 > 30).
                if (fullRowsCountPrediction + destinationWritedRows > destinationTable.Rows.Count)
                    return false;

                availableOutputAreas.Remove(destinationOutputArea);
            }

            return true;
        }

        /// <summary>
        /// Resets per-build links and recorded pages; _IgnoredPages is kept on purpose.
        /// </summary>
        private void OnBeforeBuild(ReportBuilder sender, ReportBuilderEventArgs args)
        {
            _LinksDataStorage.Clear();
            _MinimizedPages.Clear();
        }

        /// <summary>
        /// Records the page when its tables carrying a written-row count all lead, through
        /// LinksDataStorage, to exactly one previous page.
        /// </summary>
        private void OnAfterFillPage(ReportBuilder sender, AfterFillPageEventArgs args)
        {
            bool IsSuitable(Table table) => table.Attributes.Contains("WritedRowsCount");

            if (!IsActive(args.DocumentBuilder.Template))
                return;

            // Distinct folds every table without a link into one null entry, which is dropped
            // next.
            List<PageEssentials> tablesEssentials = args.Page.Elements.OfType<Table>().Where(IsSuitable).Select(
                _LinksDataStorage.GetPageEssentials).Distinct().ToList();

            tablesEssentials.Remove(null);

            // Zero previous pages means nothing on the page was aligned; two or more means the
            // page mixes content aligned to different previous pages, so it is not recorded.
            if (tablesEssentials.Count != 1) 
                return;

            _MinimizedPages.Add(args.Page, tablesEssentials[0]);
        }

        /// <summary>
        /// Links the report table about to be filled to the snapshot copy of its intermediate table
        /// and saves the current processing states for it. Links exist only for layer tables
        /// returned by ArrangeWraps, so the first table of the layer is looked up among the link
        /// keys.
        /// </summary>
        private void OnBeforeFillReportTable(DocumentBuilder sender, BeforeFillReportTableEventArgs args)
        {
            if (!IsActive(sender.Template))
                return;

            IntermediateTable intermediateTableCopy = args.DataLayer.Tables.FirstOrDefault();

            if (intermediateTableCopy == null || !_LinksDataStorage.ContainsLink(intermediateTableCopy))
                return;

            // States are copied into a separate object so that later progress of the builder does
            // not alter what the row prediction replays from.
            Dictionary<Guid, ObjectProcessingState> currentStates = sender.States.Save();
            ObjectProcessingStates states = new ObjectProcessingStates();
            states.Restore(currentStates);

            _LinksDataStorage.AddLink(intermediateTableCopy, args.ReportTable);
            _LinksDataStorage.AddLink(args.ReportTable, states);
        }

        private void OnBeforeFillDataLayer(DocumentBuilder sender, FillDataLayerEventArgs args)
        {
            if (!IsActive(sender.Template))
                return;

            // Copies the states as they are before the layer is filled; ArrangeWraps replays from
            // this snapshot in OnAfterFillDataLayer.
            _States.Restore(sender.States.Save());
        }

        /// <summary>
        /// Splits the just-filled layer at the positions where matching previous pages began and
        /// stores the links that let OnAfterFillPage recognise the resulting pages.
        /// </summary>
        private void OnAfterFillDataLayer(DocumentBuilder sender, FillDataLayerEventArgs args)
        {
            if (!IsActive(sender.Template))
                return;

            IntermediateDataLayer intermediateDataLayer = args.DataLayer;
            ComplectEssentials complectEssentials = _ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials;

            if (!complectEssentials.Pages.Any() || !intermediateDataLayer.Tables.Any())
                return;

            Document template = sender.Template;
            // Candidate previous pages are those not excluded, built from the same template and
            // the same main object, holding at least one table, and whose template page index
            // still exists in the template.
            List<PageEssentials> previousPageEssentialsList = complectEssentials.Pages.Except(_IgnoredPages).Where(
                page => page.TemplateId.Equals(template.Id) 
                        && sender.MainObject.SourceId.Equals(page.MainObjectId)
                        && page.Tables.Any()
                        && page.TemplatePageIndex < template.Pages.Count).ToList();

            if (!previousPageEssentialsList.Any())
                return;

            // Modifies intermediateDataLayer in place: tables are split and marked to start a new
            // page. The result maps each table that begins a previous page to that page.
            Dictionary<IntermediateTable, PageEssentials> wrappedTables 
                = Tools.ArrangeWraps(template, intermediateDataLayer, _States, previousPageEssentialsList);

            // The snapshot is taken after the splitting, so its tables follow the same order as
            // the layer and can be located by index; row prediction later reads these copies
            // rather than the tables being written.
            IntermediateDataLayer copy = new IntermediateDataLayer(intermediateDataLayer.OutputModel);
            foreach (IntermediateTable intermediateTable in intermediateDataLayer.Tables)
                Tools.AddTableCopy(intermediateTable, copy);

            // Candidate pages whose start could not be located are excluded so they are not
            // searched again.
            foreach (PageEssentials ignoredPageEssentials in previousPageEssentialsList.Except(wrappedTables.Values))
                _IgnoredPages.Add(ignoredPageEssentials);

            foreach (var wrapEssentials in wrappedTables)
            {
                // The copy layer has the same order as the modified layer, so the same index gives
                // the copy of this table.
                int index = intermediateDataLayer.Tables.IndexOf(wrapEssentials.Key);
                IntermediateTable copyTable = copy.Tables[index];
                _LinksDataStorage.AddLink(wrapEssentials.Key, copyTable);
                _LinksDataStorage.AddLink(copyTable, wrapEssentials.Value);
            }
        }

        /// <summary>
        /// The extension acts on a template only when it is enabled, the previous build left page
        /// essentials, and the template attribute is absent or a Boolean true.
        /// </summary>
        private bool IsActive(Document template)
        {
            Attribute attribute = template.TemplateData.Attributes[TEMPLATE_ATTRIBUTE_NAME];
            // && binds tighter than ||, so a missing attribute alone yields true; a present
            // attribute must be Boolean-typed and hold true.
            bool per_template = attribute == null || attribute.ValueType == AttributeValueType.Boolean
          && attribute.Value is bool && (bool)attribute.Value == true;

            return IsEnabled
                   && _ReportBuilder.Extensions.TechEngineeringChangesExtension.PreviousEssentials.Pages.Any()
                   && per_template;
        }

        /// <summary>
        /// Resolves a report page to the template page it was built from, using the TemplateId (a
        /// Guid string) and TemplatePageIndex attributes; returns null when no loaded template has
        /// that id.
        /// </summary>
        private Page GetTemplatePage(Page page)
        {
            Guid templateId = Guid.Parse((string)page.Attributes["TemplateId"].Value);
            Document template = _ReportBuilder.Templates.FirstOrDefault(item => item.Id == templateId);

            if (template == null)
                return null;

            int pageIndex = (int)page.Attributes["TemplatePageIndex"].Value;

            return template.Pages[pageIndex];
        }

        private static class Tools
        {
            /// <summary>
            /// One page shared by every virtual fill. Its size is set to double.MaxValue so output
            /// is never cut by page bounds.
            /// </summary>
            private static readonly Page _TempPage;

            static Tools()
            {
                _TempPage = Document.Create(DocumentType.Template).Pages.Add();
                _TempPage.Height = double.MaxValue;
                _TempPage.Width = double.MaxValue;
            }

            /// <summary>
            /// Walks the previous pages in order, and for each one searches the layer, from where
            /// the previous page's match ended, for the row and text positions that reproduce each
            /// of its tables. A page counts only when every output area of its template page that
            /// belongs to this layer's output model is matched; its tables are then split at those
            /// positions and the table that begins the page is mapped to it.
            /// </summary>
            public static Dictionary<IntermediateTable, PageEssentials> ArrangeWraps(Document template, 
                IntermediateDataLayer dataLayer, ObjectProcessingStates states, IEnumerable<PageEssentials> pagesEssentials)
            {
                // Splits at the wrap and marks the resulting table to start a new page, so the
                // fill breaks the page exactly there.
                IntermediateTable Wrap(RowWrapInfo wrap)
                {
                    IntermediateTable wrapTable = SplitIntoTwoTables(wrap.Row, wrap.Cells);
                    wrapTable.IsNewPageRequired = true;

                    return wrapTable;
                }

                int startTableIndex = 0;
                Dictionary<IntermediateTable, PageEssentials> links = new Dictionary<IntermediateTable, PageEssentials>();

                foreach (PageEssentials pageEssentials in pagesEssentials)
                {
                    // Skips pages whose template page index lies beyond the template.
                    if (template.Pages.Count - 1 < pageEssentials.TemplatePageIndex)
                        continue;

                    List<OutputArea> templateOutputAreas = template.Pages[pageEssentials.TemplatePageIndex].Elements
                        .OfType<OutputArea>().Where(item => dataLayer.OutputModel.OutputAreas.Contains(item.Id)).ToList();

                    List<(RowWrapInfo, RowWrapInfo)> templateTablesWraps = new List<(RowWrapInfo, RowWrapInfo)>();

                    foreach (OutputArea outputArea in templateOutputAreas)
                    {
                        TableEssentials tableEssentials = pageEssentials.Tables.FirstOrDefault(
                            item => IsRectsEquals(item.Rect, outputArea.Bounds));

                        // A missing table stops the matching for this page; the count check below
                        // then skips the page.
                        if (tableEssentials == null)
                            break;

                        (RowWrapInfo currentRowWrap, RowWrapInfo afterRowWrap) tableWrapsInfo = default;

                        // Only tables from the current search start onward whose source object
                        // matches the previous table's first row are tried; the first one giving
                        // any wrap is taken.
                        foreach (IntermediateTable beginTable in dataLayer.Tables.Skip(startTableIndex).Where(
                                     table => tableEssentials.FirstRowSourceId.Equals(table.SourceObject.SourceId)))
                        {
                            tableWrapsInfo = GetWraps(beginTable, states, outputArea, tableEssentials);
                            var (item1, item2) = tableWrapsInfo;
                            if (item1 != null)
                                break;

                            if (item2 != null)
                                break;
                        }

                        var (currentRow, afterRow) = tableWrapsInfo;
                        if (currentRow == null && afterRow == null)
                            break;

                        templateTablesWraps.Add((tableWrapsInfo.currentRowWrap, tableWrapsInfo.afterRowWrap));
                        // Later searches begin at the table where this match ended, so the next
                        // output area or page cannot match earlier content.
                        startTableIndex = dataLayer.Tables.IndexOf(tableWrapsInfo.afterRowWrap != null
                            ? tableWrapsInfo.afterRowWrap.Row.Table
                            : tableWrapsInfo.currentRowWrap.Row.Table);
                    }

                    // A partial match leaves the layer unchanged for this page.
                    if (templateTablesWraps.Count != templateOutputAreas.Count)
                        continue;

                    foreach ((RowWrapInfo currentRowWrap, RowWrapInfo afterRowWrap) wrap in templateTablesWraps)
                    {
                        // The after-row wrap lies later in the data, so it is split first.
                        // Splitting the current row first would move the later rows into a new
                        // table copy, leaving afterRowWrap.Row pointing at a row removed from the
                        // layer.
                        if (wrap.afterRowWrap != null)
                        {
                            IntermediateTable afterRowTable = Wrap(wrap.afterRowWrap);

                            // IndexOf gives -1 for a null table, so Math.Max keeps the current
                            // start in that case.
                            startTableIndex = Math.Max(startTableIndex, dataLayer.Tables.IndexOf(afterRowTable));
                        }

                        IntermediateTable currentRowTable = Wrap(wrap.currentRowWrap);

                        startTableIndex = Math.Max(startTableIndex, dataLayer.Tables.IndexOf(currentRowTable));

                        // A table already mapped to an earlier page keeps its first mapping.
                        if (links.ContainsKey(currentRowTable))
                            continue;

                        links.Add(currentRowTable, pageEssentials);
                    }
                }

                return links;
            }

            /// <summary>
            /// Compares two rectangles by begin point, end point, width and height, each within the
            /// tolerance AlmostEquals gives for an accuracy of 2.
            /// </summary>
            public static bool IsRectsEquals(Rect first, Rect second)
            {
                const uint ACCURACY = 2;

                return IsPointsEquals(first.BeginPoint, second.BeginPoint)
                       && IsPointsEquals(first.EndPoint, second.EndPoint)
                       && first.Width.AlmostEquals(second.Width, ACCURACY)
                       && first.Height.AlmostEquals(second.Height, ACCURACY);
            }

            /// <summary>
            /// Writes sourceTable and, one by one, the tables after it in its layer into
            /// outputTable through copies in a temporary layer, so the source layer is never
            /// written to. Returns the row count reported by the writer and moves sourceTable to
            /// the first source table not fully output, or null when all were output.
            /// </summary>
            public static int FillVirtualTable(Table outputTable, ref IntermediateTable sourceTable, 
                ObjectProcessingStates states, int writingRowsCount, Action<IntermediateTable> beginTableAction = null)
            {
                IntermediateDataLayer sourceDataLayer = sourceTable.DataLayer;
                IntermediateDataLayer tempDataLayer = new IntermediateDataLayer(sourceDataLayer.OutputModel);
                IntermediateTable currentTableCopy = AddTableCopy(sourceTable, tempDataLayer);
                // Lets the caller change the first copy before anything is written, for example to
                // split it at a wrap.
                beginTableAction?.Invoke(currentTableCopy);

                int writedIntermediateTablesCount = 0;
                int beginTableIndex = sourceDataLayer.Tables.IndexOf(sourceTable);
                // Each time the writer finishes a table, a copy of the next source table is
                // appended, so the temporary layer grows only as far as writing actually gets.
                void AfterOutputIntermediateTableAction(object _, OutputObjectEventArgs __)
                {
                    writedIntermediateTablesCount++;
                    if (beginTableIndex + writedIntermediateTablesCount < sourceDataLayer.Tables.Count)
                        AddTableCopy(sourceDataLayer.Tables[beginTableIndex + writedIntermediateTablesCount], 
                            tempDataLayer);
                }

                IntermediateDataLayerWriter intermediateDataLayerWriter = new IntermediateDataLayerWriter(tempDataLayer)
                {
                    ObjectProcessingStates = states
                };
                intermediateDataLayerWriter.AfterOutputIntermediateTable += AfterOutputIntermediateTableAction;

                int fullRowsCount = intermediateDataLayerWriter.Write(outputTable, 0, writingRowsCount);
                // Example: with the begin table at index 3 and two tables fully output,
                // sourceTable becomes Tables[5]; if that index is past the end, it becomes null.
                sourceTable = sourceDataLayer.Tables.Skip(beginTableIndex + writedIntermediateTablesCount).FirstOrDefault();
                
                return fullRowsCount;
            }

            /// <summary>
            /// Clears the shared temporary page and places on it a copy of the output area turned
            /// into a table. Each call empties the page, so a table from an earlier call is no
            /// longer on it.
            /// </summary>
            public static Table CreateTempTable(OutputArea outputArea)
            {
                while (_TempPage.Elements.Any())
                    _TempPage.Elements.Remove(_TempPage.Elements[0]);

                return DocumentBuilderHelper.ReplaceOutputAreaToTable(
                    (OutputArea)_TempPage.Elements.AddCopy(outputArea));
            }

            public static IntermediateTable AddTableCopy(IntermediateTable sourceTable, 
                IntermediateDataLayer destinationDataLayer)
            {
                return InsertCopy(destinationDataLayer.Tables.Count, sourceTable, destinationDataLayer);
            }

            /// <summary>
            /// Inserts a copy of sourceTable at insertIndex with the same section table, flags,
            /// source object and rows; cell text and image are copied by cell index.
            /// </summary>
            private static IntermediateTable InsertCopy(int insertIndex, IntermediateTable sourceTable, 
                IntermediateDataLayer destinationDataLayer)
            {
                IntermediateTable newIntermediateTable = destinationDataLayer.InsertTable(insertIndex, sourceTable.SectionTable);
                newIntermediateTable.IsUnbreakable = sourceTable.IsUnbreakable;
                newIntermediateTable.IsNewPageRequired = sourceTable.IsNewPageRequired;
                newIntermediateTable.SourceObject = sourceTable.SourceObject;

                foreach (IntermediateTableRow row in sourceTable.Rows)
                {
                    IntermediateTableRow newDataLayerRow = newIntermediateTable.AddRow(row.SectionTableRow);

                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        row.Cells[i].Text.CopyTo(newDataLayerRow.Cells[i].Text);
                        row.Cells[i].Image.CopyTo(newDataLayerRow.Cells[i].Image);
                    }
                }

                return newIntermediateTable;
            }

            /// <summary>
            /// Splits the table holding sourceRow so that a table starts exactly at the wrap, and
            /// returns that table. Example: rows r0..r4 with a wrap inside r2 — SplitIntoTwoRows
            /// inserts r2' with the tail, the whole table is copied after itself, the original is
            /// cut back to r0..r2 and the copy to r2',r3,r4.
            /// </summary>
            private static IntermediateTable SplitIntoTwoTables(IntermediateTableRow sourceRow, 
                IReadOnlyCollection<CellWrapInfo> cellsWraps)
            {
                IntermediateTable intermediateTable = sourceRow.Table;
                bool IsEqualsFirstRow() => ReferenceEquals(sourceRow, intermediateTable.Rows[0]);

                // A wrap at the very start of the first row needs no split, since the table
                // already begins there.
                if (cellsWraps.All(item => item.TextStartIndex == 0) && IsEqualsFirstRow())
                    return sourceRow.Table;

                IntermediateDataLayer dataLayer = intermediateTable.DataLayer;
                int tableIndex = dataLayer.Tables.IndexOf(intermediateTable);
                IntermediateTableRow newRow = SplitIntoTwoRows(sourceRow, cellsWraps);

                // A null new row means the wrap falls after the table's last row, so the next
                // table of the layer begins the page; that is null when there is none.
                if (newRow == null)
                    return dataLayer.Tables.NextOrDefault(intermediateTable);

                // When the whole row moves, the head must end at the row before it. Because of the
                // early return above, sourceRow is not the first row here, so a previous row
                // exists.
                if (ReferenceEquals(sourceRow, newRow))
                    sourceRow = intermediateTable.Rows.PreviousOrDefault(sourceRow);

                IntermediateTable newIntermediateTable = InsertCopy(tableIndex + 1,
                    intermediateTable, dataLayer);
                // The copy holds new row objects, so the split row is located in it by its index
                // in the original table.
                newRow = newIntermediateTable.Rows[intermediateTable.Rows.IndexOf(newRow)];

                bool IsEqualsLastRow() => ReferenceEquals(intermediateTable.Rows[intermediateTable.Rows.Count - 1], sourceRow);
                // Trims the original table so that it ends with sourceRow.
                while (intermediateTable.Rows.Any() && !IsEqualsLastRow())
                    intermediateTable.RemoveRow(intermediateTable.Rows[intermediateTable.Rows.Count - 1]);

                // Trims the copy so that it begins with the split row.
                while (!ReferenceEquals(newIntermediateTable.Rows[0], newRow))
                    newIntermediateTable.RemoveRow(newIntermediateTable.Rows[0]);

                return newIntermediateTable;
            }

            /// <summary>
            /// Splits sourceRow at the given text positions and returns the row that begins the
            /// following part: sourceRow itself when every wrap starts at 0, the next row (possibly
            /// null) when every wrap is at the end of its cell text, and otherwise a new row
            /// inserted right after it that holds the tails.
            /// </summary>
            private static IntermediateTableRow SplitIntoTwoRows(IntermediateTableRow sourceRow, 
                IReadOnlyCollection<CellWrapInfo> cellsWraps)
            {
                IntermediateTable intermediateTable = sourceRow.Table;
                OutputModel outputModel = intermediateTable.SectionTable.Section.OutputModel;
                int rowIndex = sourceRow.Table.Rows.IndexOf(sourceRow);

                if (cellsWraps.All(item => item.TextStartIndex == 0))
                    return sourceRow;

                // A wrap whose column is not in the row counts as being at the end.
                if (cellsWraps.All(item =>
                    {
                        IntermediateTableCell sourceCell = sourceRow.Cells.FirstOrDefault(
                            sourceCell => item.ColumnIndex == sourceCell.Column);

                        if (sourceCell == null)
                            return true;

                        return item.TextStartIndex == sourceCell.Text.Value.Length;
                    }))
                {
                    return intermediateTable.Rows.NextOrDefault(sourceRow);
                }

                IntermediateTableRow newRow = intermediateTable.InsertRow(rowIndex + 1, sourceRow.SectionTableRow);

                foreach (IntermediateTableCell sourceCell in sourceRow.Cells)
                {
                    IntermediateTableCell newCell = newRow.Cells[sourceRow.Cells.IndexOf(sourceCell)];
                    
                    // Every new cell takes its source cell's text and image parameters, even in
                    // columns with no wrap, whose text stays only in the source row.
                    newCell.Text.SetParameters(sourceCell.Text.GetParameters());
                    newCell.Image.SetParameters(sourceCell.Image.GetParameters());

                    bool IsThisColumn(CellWrapInfo item) => item.ColumnIndex == sourceCell.Column;
                    if (cellsWraps.All(item => !IsThisColumn(item)))
                        continue;

                    CellWrapInfo cellWrap = cellsWraps.First(IsThisColumn);

                    // A negative start index leaves that cell's text unsplit.
                    if (cellWrap.TextStartIndex < 0)
                        continue;

                    // When the numerator column shows its service symbol on following lines, the
                    // new cell repeats the full text and the source cell keeps its text.
                    if (newCell.SectionTableCell.Column.Index == outputModel.Numerator.Column
                        && outputModel.Numerator.UseServiceSymbolOnFollowingLines)
                    {
                        newCell.Text.Value = sourceCell.Text.Value;
                    }
                    else
                    {
                        // Example: "ABCDEF" with a start index of 4 leaves "ABCD" in the source
                        // cell and puts "EF" in the new one.
                        newCell.Text.Value = sourceCell.Text.Value.Substring(cellWrap.TextStartIndex);
                        sourceCell.Text.Value = sourceCell.Text.Value.Substring(0, cellWrap.TextStartIndex);
                    }

                    if (!cellWrap.ContainsImage)
                        continue;

                    // The image moves to the new row only when the wrap marks it as part of the
                    // following part.
                    sourceCell.Image.CopyTo(newCell.Image);
                    sourceCell.Image.Clear();
                }

                return newRow;
            }

            private static bool IsPointsEquals(Point first, Point second)
            {
                const uint ACCURACY = 2;
                return first.X.AlmostEquals(second.X, ACCURACY) && first.Y.AlmostEquals(second.Y, ACCURACY);
            }

            /// <summary>
            /// Finds the first row of beginTable and the first wrap variant for which a virtual
            /// fill, starting at that split and limited to the previous table's written-row count,
            /// gives exactly the previous table's hash. Returns that split and, when the fill left
            /// rows over, the position where the previous page's table ended.
            /// </summary>
            private static (RowWrapInfo currentRowWrap, RowWrapInfo afterRowWrap) 
                GetWraps(IntermediateTable beginTable, ObjectProcessingStates states, 
                    OutputArea outputArea, TableEssentials tableEssentials)
            {
                if (!beginTable.SourceObject.SourceId.Equals(tableEssentials.FirstRowSourceId))
                    return default;

                foreach (IntermediateTableRow row in beginTable.Rows)
                {
                    // Candidate split positions come from where the previous first-row cell texts
                    // occur in this row.
                    List<List<CellWrapInfo>> wrapVariants = GetWrapVariants(tableEssentials.FirstRowCells, row);

                    if (!wrapVariants.Any())
                        continue;

                    foreach (List<CellWrapInfo> cellsWraps in wrapVariants)
                    {
                        Table tempTable = CreateTempTable(outputArea);

                        // Set by the callback to the temporary layer so the remainder can be
                        // inspected after writing.
                        IntermediateDataLayer tempDataLayer = null;
                        IntermediateTable tempBeginTable = beginTable;
                        FillVirtualTable(tempTable, ref tempBeginTable, states, tableEssentials.WritedRowsCount,
                            tempBeginTableCopy =>
                            {
                                tempDataLayer = tempBeginTableCopy.DataLayer;
                                IntermediateTableRow newRow = SplitIntoTwoRows(
                                    tempBeginTableCopy.Rows[beginTable.Rows.IndexOf(row)], cellsWraps);

                                // The split lies after the table, so the copy is dropped and
                                // writing starts at the next table.
                                if (newRow == null)
                                {
                                    tempDataLayer.RemoveTable(tempBeginTableCopy);
                                    return;
                                }

                                // Once the split is made, the copy must begin at the wrapped tail,
                                // so every preceding row is removed. This holds wherever the split
                                // row sits in the begin table.
                                while (!ReferenceEquals(tempBeginTableCopy.Rows[0], newRow))
                                    tempBeginTableCopy.RemoveRow(tempBeginTableCopy.Rows[0]);
                            });

                        // Only a byte-for-byte match of the hash against the stored one accepts
                        // the variant.
                        if (!tableEssentials.Hash.SequenceEqual(HashCalculator.Calculate(tempTable)))
                            continue;

                        RowWrapInfo afterRowWrap = null;
                        // A table left in the temporary layer after writing holds the rows that
                        // did not fit; its first row is where the previous page's table stopped.
                        if (tempDataLayer.Tables.Any())
                        {
                            IntermediateTable tempAfterRowTable = tempDataLayer.Tables[0];
                            IntermediateTableRow tempAfterRow = tempAfterRowTable.Rows[0];
                            // tempBeginTable now points to the first source table not fully
                            // output; counting the remainder's rows back from its end gives the
                            // matching source row. Example: a 10-row source table with 3 rows left
                            // over gives index 7.
                            IntermediateTableRow currentTableLastRow = tempBeginTable.Rows[
                                tempBeginTable.Rows.Count - tempAfterRowTable.Rows.Count];
                            List<CellWrapInfo> rowWrap = new List<CellWrapInfo>();

                            for (int i = 0; i < currentTableLastRow.Cells.Count; i++)
                            {
                                IntermediateTableCell atTableFirstRowCell = currentTableLastRow.Cells[i];
                                IntermediateTableCell atAfterRowCell = tempAfterRow.Cells[i];

                                // The remainder cell holds the tail of the text, so the length
                                // difference is where that tail begins in the source cell.
                                int startTextIndex = atTableFirstRowCell.Text.Value.Length - atAfterRowCell.Text.Value.Length;
                                if (startTextIndex > 0
                                    && atTableFirstRowCell.Text.Value.Remove(startIndex: 0, count: startTextIndex)
                                        .StartsWith(System.Environment.NewLine)
                                   )
                                {
                                    // A line break at the cut is skipped. Example: a cell of
                                    // length 10 with a remainder of length 4 gives 6; if
                                    // characters from 6 begin a two-character newline, the index
                                    // becomes 8.
                                    startTextIndex += System.Environment.NewLine.Length;
                                }

                                // The image is counted with the following part when the source
                                // cell has one and the remainder cell does not.
                                CellWrapInfo wrap = new CellWrapInfo(atTableFirstRowCell.Column, startTextIndex,
                                    !atTableFirstRowCell.Image.IsEmpty && atAfterRowCell.Image.IsEmpty);

                                rowWrap.Add(wrap);
                            }

                            afterRowWrap = new RowWrapInfo(currentTableLastRow, rowWrap.ToList());
                        }

                        return (new RowWrapInfo(row, cellsWraps.ToList()), afterRowWrap);
                    }
                }

                return default;
            }

            /// <summary>
            /// Lists every combination of split positions, one per stored first-row cell, at which
            /// the stored text occurs in the row. If any stored cell's column is missing from the
            /// row or its text is not found, the list is empty.
            /// </summary>
            private static List<List<CellWrapInfo>> GetWrapVariants(
                IEnumerable<TableCellEssentials> cells, IntermediateTableRow row)
            {
                List<List<CellWrapInfo>> result = new List<List<CellWrapInfo>>();
                List<List<CellWrapInfo>> occurrencesByColumns = new List<List<CellWrapInfo>>();

                foreach (TableCellEssentials cell in cells)
                {
                    // Stored cells whose column index is beyond the row's cell count are ignored.
                    if (cell.Column >= row.Cells.Count)
                        continue;

                    IntermediateTableCell formedCell = row.Cells.FirstOrDefault(item => item.Column == cell.Column);
                    if (formedCell == null)
                        return result;

                    if (!formedCell.Text.Value.Contains(cell.Text))
                        return result;

                    string cellText = cell.Text;
                    List<CellWrapInfo> occurrences = new List<CellWrapInfo>();
                    occurrencesByColumns.Add(occurrences);

                    // An empty stored text means nothing of this cell began the page, so its only
                    // position is the end of the formed text.
                    if (string.IsNullOrEmpty(cellText))
                    {
                        int textStartIndex = cellText.Length;
                        if (!string.IsNullOrEmpty(formedCell.Text.Value))
                            textStartIndex = formedCell.Text.Value.Length;

                        occurrences.Add(new CellWrapInfo(cell.Column, textStartIndex, false));
                        if (!formedCell.Image.IsEmpty)
                            occurrences.Add(new CellWrapInfo(cell.Column, textStartIndex, true));
                    }
                    else
                    {
                        int occurrenceIndex = 0;
                        // Finds every non-overlapping ordinal occurrence; each gives one variant
                        // without the image and, when the cell has an image, one with it.
                        while ((occurrenceIndex = formedCell.Text.Value.IndexOf(
                                   cellText, occurrenceIndex, StringComparison.Ordinal)) != -1)
                        {
                            occurrences.Add(new CellWrapInfo(cell.Column, occurrenceIndex, false));
                            if (!formedCell.Image.IsEmpty)
                                occurrences.Add(new CellWrapInfo(cell.Column, occurrenceIndex, true));

                            occurrenceIndex += cellText.Length;
                        }
                    }
                }

                List<CellWrapInfo> temp = new List<CellWrapInfo>();

                // Builds the Cartesian product of the per-column lists by recursion. Example: two
                // occurrences in one column and one occurrence plus image in another give 2 × 2 =
                // 4 variants; with no contributing columns it yields one empty variant, which
                // SplitIntoTwoRows treats as the whole row starting the page.
                void Combine(int index)
                {
                    if (index >= occurrencesByColumns.Count)
                    {
                        result.Add(temp.ToList());
                        return;
                    }

                    foreach (CellWrapInfo wrapInfo in occurrencesByColumns[index])
                    {
                        temp.Add(wrapInfo);
                        Combine(index + 1);
                        temp.Remove(wrapInfo);
                    }
                }

                Combine(0);

                return result;
            }
        }

        /// <summary>
        /// Pairs a row of an intermediate table with the per-column text positions at which it is
        /// to be split.
        /// </summary>
        private sealed class RowWrapInfo
        {
            public RowWrapInfo(IntermediateTableRow row, List<CellWrapInfo> cells)
            {
                Row = row;
                Cells = cells.AsReadOnly();
            }

            public IntermediateTableRow Row { get; }

            public IReadOnlyList<CellWrapInfo> Cells { get; }
        }

        /// <summary>
        /// One column's split point: TextStartIndex is where the following part of the cell text
        /// begins (a negative value leaves the text unsplit), and ContainsImage moves the cell's
        /// image to the following part.
        /// </summary>
        private sealed class CellWrapInfo
        {
            public CellWrapInfo(int columnIndex, int textStartIndex, bool containsImage)
            {
                ColumnIndex = columnIndex;
                TextStartIndex = textStartIndex;
                ContainsImage = containsImage;
            }

            public int ColumnIndex { get; }

            public int TextStartIndex { get; }

            public bool ContainsImage { get; }
        }

        /// <summary>
        /// Хранилище связей промежуточных образов таблиц, относящихся к перепечатываемым страницам.
        /// </summary>
        private sealed class LinksDataStorage
        {
            /// <summary>
            /// Связь состояния обработки таблицы с объектом таблицы.
            /// </summary>
            private readonly Dictionary<Table, ObjectProcessingStates> _States;

            /// <summary>
            /// Связь копии промежуточного представления таблицы с оригиналом.
            /// </summary>
            private readonly Dictionary<IntermediateTable, IntermediateTable> _Links;

            /// <summary>
            /// Связь оригинала промежуточного образа таблицы с целевой страницей,
            /// которая в дальнейшем может быть перепечатана.
            /// </summary>
            private readonly Dictionary<IntermediateTable, PageEssentials> _Pages;

            /// <summary>
            /// Связь объекта таблицы с промежуточным образом.
            /// </summary>
            private readonly Dictionary<Table, IntermediateTable> _Tables;

            /// <summary>
            /// Конструктор класса.
            /// </summary>
            public LinksDataStorage()
            {
                _States = new Dictionary<Table, ObjectProcessingStates>();
                _Links = new Dictionary<IntermediateTable, IntermediateTable>();
                _Tables = new Dictionary<Table, IntermediateTable>();
                _Pages = new Dictionary<IntermediateTable, PageEssentials>();
            }

            /// <summary>
            /// Добавляет связь промежуточного представления таблицы с базовыми параметрами целевой страницы.
            /// </summary>
            /// <param name="intermediateTable">Промежуточный образ таблицы.</param>
            /// <param name="pageEssentials">Целевая страница.</param>
            public void AddLink(IntermediateTable intermediateTable, PageEssentials pageEssentials)
            {
                // Keys are the snapshot copies made in OnAfterFillDataLayer; an existing key is
                // overwritten.
                _Pages[intermediateTable] = pageEssentials;
            }

            /// <summary>
            /// Добавляет связь таблицы с состоянием процесса обработки.
            /// </summary>
            /// <param name="table">Таблица.</param>
            /// <param name="states">Состояние процесса обработки.</param>
            public void AddLink(Table table, ObjectProcessingStates states)
            {
                _States[table] = states;
            }

            /// <summary>
            /// Добавляет связь таблицы с ее промежуточным представлением.
            /// </summary>
            /// <param name="intermediateTable">Промежуточный образ таблицы.</param>
            /// <param name="table">Таблица.</param>
            public void AddLink(IntermediateTable intermediateTable, Table table)
            {
                // Does nothing unless the intermediate table was linked by ArrangeWraps; the
                // report table is then mapped to that table's snapshot copy, not to the table
                // itself. Add throws when the report table is already mapped.
                if (!_Links.ContainsKey(intermediateTable))
                    return;

                IntermediateTable originalIntermediateTable = _Links[intermediateTable];
                _Tables.Add(table, originalIntermediateTable);
            }

            /// <summary>
            /// Добавляет связь между двумя промежуточными образами таблиц.
            /// </summary>
            /// <param name="source">Промежуточный образ оригинальной таблицы.</param>
            /// <param name="copy">Промежуточный образ таблицы, созданной на базе оригинала.</param>
            public void AddLink(IntermediateTable source, IntermediateTable copy)
            {
                // Add throws when the source table already has a copy.
                _Links.Add(source, copy);
            }

            /// <summary>
            /// Возвращает страницу, связанную с таблицей.
            /// </summary>
            /// <param name="table">Таблица.</param>
            public PageEssentials GetPageEssentials(Table table)
            {
                // Resolves report table to snapshot copy to previous page; a break in either step
                // gives null, which OnAfterFillPage drops.
                if (!_Tables.ContainsKey(table))
                    return null;

                IntermediateTable intermediateTable = _Tables[table];

                if (!_Pages.ContainsKey(intermediateTable))
                    return null;

                return _Pages[intermediateTable];
            }

            /// <summary>
            /// Возвращает промежуточный образ таблицы, связанный с таблицей.
            /// </summary>
            /// <param name="table">Таблица.</param>
            public IntermediateTable GetIntermediateTable(Table table)
            {
                if (!_Tables.ContainsKey(table))
                    return null;

                return _Tables[table];
            }

            /// <summary>
            /// Возвращает состояния процесса обработки, связанные с таблицей.
            /// </summary>
            /// <param name="table">Таблица.</param>
            public ObjectProcessingStates GetStates(Table table)
            {
                if (!_States.ContainsKey(table))
                    return null;

                return _States[table];
            }

            /// <summary>
            /// Проверяет наличие связи для копии промежуточного образа таблицы.
            /// </summary>
            /// <param name="source">Промежуточный образ таблицы.</param>
            public bool ContainsLink(IntermediateTable source)
            {
                return _Links.ContainsKey(source);
            }

            /// <summary>
            /// Очищает все данные, хранящихся в экземпляре класса.
            /// </summary>
            public void Clear()
            {
                _States.Clear();
                _Tables.Clear();
                _Pages.Clear();
                _Links.Clear();
            }
        }
    }
}
