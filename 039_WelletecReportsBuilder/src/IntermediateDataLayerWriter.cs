using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Edge = Welletec.Data.Edge;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Вывод промежуточных данных в отчет. Работает с промежуточными данными, как с очередью, 
    /// т.е. берет промежуточный объект и выводит его в отчет. 
    /// При этом если места нет, переносить оставшуюся часть на следующую страницу не начинает. 
    /// Если же вывод уже начат, то перенос переносит. 
    /// </summary>
    [SuppressMessage("ReSharper", "ConvertToLocalFunction") ]
    internal class IntermediateDataLayerWriter
    {
        private OutputModelSection? _PreviousWritedSection;
        #region Конструкторы

        public IntermediateDataLayerWriter(IntermediateDataLayer dataLayer)
        {
            DataLayer = dataLayer ?? throw new ArgumentNullException(nameof(dataLayer));
        }

        #endregion

        #region События

        public event EventHandler<OutputObjectEventArgs>? BeforeOutputIntermediateTable;
        public event EventHandler<OutputObjectEventArgs>? AfterOutputIntermediateTable;
        public event EventHandler<FillReportTableRowEventArgs>? BeforeFillReportTableRow;
        public event EventHandler<FillReportTableRowEventArgs>? AfterFillReportTableRow;

        #endregion

        #region Свойства

        /// <summary>
        /// Последний обработанный объект. 
        /// </summary>
        public ProcessableObject? LastProcessedObject
        {
            get;
            set;
        }

        public OutputModelSectionTableRow? LastWritedSectionTableRow
        {
            get;
            set;
        }

        public ObjectProcessingStates? ObjectProcessingStates
        {
            get;
            set;
        }


        protected IntermediateDataLayer DataLayer { get; }

        #endregion

        #region Переопределяемые методы

        /// <summary>
        /// Вывод данных в таблицу отчета.
        /// </summary>
        /// <param name="table">Таблица отчета.</param>
        /// <param name="startRowIndex">Строка таблицы отчета, с которой начинать вывод.</param>
        /// <param name="writingRowsCount">Количество строк таблицы отчета, которые могут быть заполнены данными.</param>
        /// <returns>Количество выведенных строк.</returns>
        public virtual int Write(Table table, int startRowIndex, int writingRowsCount)
        {
            // There is nothing to do without data, rows or columns. Returning here also protects
            // the table[0, 0] access below.
            if (!DataLayer.Tables.Any() || !table.Rows.Any() || !table.Columns.Any())
            {
                return 0;
            }

            // The formats of the first cell are read before filling. They are used as the defaults
            // that trailing empty rows are reset to.
            var defaultTextParameters = table[0, 0].Text.GetParameters();
            var defaultImageParameters = table[0, 0].Image.GetParameters();
            // The start index is clamped to a valid row. For example, 30 rows and startRowIndex 35
            // give 29, and writingRowsCount 10 then becomes min(10, 30 - 29) = 1.
            startRowIndex = Math.Max(startRowIndex, 0);
            startRowIndex = Math.Min(startRowIndex, table.Rows.Count - 1);
            writingRowsCount = Math.Max(writingRowsCount, 0);
            writingRowsCount = Math.Min(writingRowsCount, table.Rows.Count - startRowIndex);
            if (startRowIndex == 0)
            {
                // Leading empty rows and tables are dropped only at the top of the table. This
                // keeps a page from starting with blank data.
                DataLayer.ClearEmptyRowsAndTablesAtBeginning(table.Columns.Count);
            }

            FillTable(table, startRowIndex, writingRowsCount);
            var lastIntermediateTable = DataLayer.Tables.FirstOrDefault();
            // This second cleanup drops the tables and rows that FillTable emptied. Afterwards,
            // Tables.FirstOrDefault shows whether the table that was at the head is finished.
            DataLayer.ClearEmptyRowsAndTablesAtBeginning(int.MaxValue);
            var lastEmptyRowsCount = ResetLastEmptyRows(table, defaultTextParameters, defaultImageParameters);
            // Trailing empty rows are not counted as written. For example, 40 rows, startRowIndex
            // 10 and 5 empty rows at the end give 40 - 5 - 10 = 25.
            var writedRowsCount = table.Rows.Count - lastEmptyRowsCount - startRowIndex;
            // The after-output event for the head table fires here only if that table was started
            // and is no longer first. That means the cleanup just above removed it as fully
            // written. The last argument is the index of the last written row, counted from
            // startRowIndex.
            if (lastIntermediateTable != null && IsProcessingStarted(lastIntermediateTable) && DataLayer.Tables.FirstOrDefault() != lastIntermediateTable)
            {
                RaiseAfterOutputIntermediateTable(lastIntermediateTable, table, writedRowsCount - 1);
            }

            return writedRowsCount;
        }
        #endregion

        #region Методы

        #region CanWrite

        /// <summary>
        /// Rules for one cell: a merged report cell or an image collision rejects it, and an empty
        /// text always fits. Otherwise at least one line must fit, unless the report cell is still
        /// empty, in which case Write cuts a fragment anyway.
        /// </summary>
        private static bool CanWrite(IntermediateTableCell intermediateTableCell, TableCell tableCell)
        {
            if (tableCell.IsMerged)
            {
                return false;
            }

            if (!intermediateTableCell.Image.IsEmpty && !tableCell.Image.IsEmpty)
            {
                return false;
            }

            if (intermediateTableCell.Text.IsEmpty)
            {
                return true;
            }

            var text = intermediateTableCell.Text;
            var availableSpace = DocumentBuilderHelper.GetAvailableSpace(tableCell);
            if (availableSpace.Width <= 0 || availableSpace.Height <= 0)
            {
                return false;
            }

            // An empty report cell is accepted even when no full line fits, because Write will
            // place a partial fragment in it.
            return text.GetLinesBySize(availableSpace.Width, availableSpace.Height).Any() || tableCell.Text.IsEmpty;
        }

        /// <summary>
        /// Writes one intermediate cell into a report cell. It returns true when the cell should be
        /// treated as filled, and false when text is left over or there was none.
        /// </summary>
        private static bool Write(IntermediateTableCell intermediateTableCell, TableCell tableCell)
        {
            var table = tableCell.Table;
            tableCell.Attributes.SetDataSourceId(intermediateTableCell.Row.Table.SourceObject.SourceId);
            // The cell is merged rightwards until its span matches the intermediate span, or until
            // merging is no longer possible. The resulting span can therefore be narrower than
            // requested.
            while (tableCell.ColumnSpan < intermediateTableCell.ColumnSpan && table.CanMergeCell(tableCell, Edge.Right))
            {
                table.MergeCellWith(tableCell, Edge.Right);
            }

            if (!intermediateTableCell.Image.IsEmpty)
            {
                intermediateTableCell.Image.CopyTo(tableCell.Image);
                // The image is cleared after copying so it is not output a second time on the next
                // page.
                intermediateTableCell.Image.Clear();
            }

            // The text parameters are applied even when there is no text. This way an empty cell
            // still takes the formatting of the intermediate cell.
            tableCell.Text.SetParameters(intermediateTableCell.Text.GetParameters());
            if (intermediateTableCell.Text.IsEmpty)
            {
                return false;
            }

            var availableSpace = DocumentBuilderHelper.GetAvailableSpace(tableCell);
            // With no free space, true is returned without taking any text. The text stays in the
            // intermediate cell.
            if (availableSpace.Width <= 0 || availableSpace.Height <= 0)
            {
                // Ячейка объединена со всеми ячейками колонок вывода. 
                return true;
            }

            double availableWidth;
            var availableHeight = availableSpace.Height;
            if (intermediateTableCell.Text.WrapText)
            {
                availableWidth = availableSpace.Width;
            }
            else
            {
                availableWidth = double.MaxValue; // если текст запрещен к переносу, то используем по максимуму
            }

            var text = intermediateTableCell.Text;
            // The lines that fit are taken off the intermediate text. Whatever does not fit stays
            // there and is carried to the next page.
            var linesFitSpace = text.CutLinesBySize(availableWidth, availableHeight);
            if (!linesFitSpace.Any())
            {
                // Not even one line fits. A cell that is still empty gets a width-limited fragment
                // instead, or, if even that is empty, the smallest unbreakable part. In both cases
                // false is returned, so the row does not count as finished.
                if (tableCell.Text.IsEmpty)
                {
                    // Текст не умещается в доступную ячейку отчета. 
                    // В отчет добавляется "кусок" текста из промежуточной ячейки, который в нее влезает
                    tableCell.Text.Value = text.CutLineByWidth(availableWidth);
                }

                if (tableCell.Text.IsEmpty)
                {
                    tableCell.Text.Value = text.CutMinimumPossibleUnbreakablePart();
                }

                return false;
            }

            if (!tableCell.Text.IsEmpty)
            {
                tableCell.Text.Value += System.Environment.NewLine;
            }

            tableCell.Text.Value += string.Join(System.Environment.NewLine, linesFitSpace);

            if (!string.IsNullOrEmpty(linesFitSpace[^1]))
            {
                // Текст не умещается в доступную ячейку отчета. 
                // В отчет добавляется "кусок" текста из промежуточной ячейки, который в нее влезает
                // Заполненный кусок ячейки промежуточных данных не очищается, остается "огрызок", который будет выводится в отчет на след. странице
                return false;
            }

            availableSpace = DocumentBuilderHelper.GetAvailableSpace(tableCell);
            var blank = new Text();
            blank.SetParameters(text.GetParameters());
            blank.Value = "⠀";
            // Занято много места. Больше не пытаемся заполнить ячейку строки.
            return availableSpace.Height < blank.GetSize().Height * 2; // 2 - это не всегда минимальная высота, но можно считать, что это что-то близкое
        }

        #endregion

        #region IsTableRowEmpty

        private static bool IsTableRowEmpty(Table table, int rowIndex)
        {
            for (int columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
            {
                var cell = table[rowIndex, columnIndex];
                if (!cell.Text.IsEmpty || !cell.Image.IsEmpty)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region ResetLastEmptyRows

        private static int ResetLastEmptyRows(Table table, TextParameters defaultTextParameters, ImageParameters defaultImageParameters)
        {
            int emptyRowsCount = 0;
            for (int rowIndex = table.Rows.Count - 1; rowIndex >= 0; rowIndex--)
            {
                var rowCells = new List<TableCell>();
                for (int columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
                {
                    // Если ячейки отчета объединены в что-либо, то запись в нее не происходит и она с параметрами по умолчанию. 
                    var cell = table[rowIndex, columnIndex];
                    if (!cell.Text.IsEmpty || !cell.Image.IsEmpty)
                    {
                        return emptyRowsCount;
                    }

                    rowCells.Add(cell);
                }

                foreach (var rowCell in rowCells)
                {
                    table.UnMerge(rowCell);
                    rowCell.Text.SetParameters(defaultTextParameters);
                    rowCell.Image.SetParameters(defaultImageParameters);
                }

                emptyRowsCount++;
            }

            return 0;
        }

        #endregion

        #region FillTable

        private int FillTable(Table table, int startRowIndex, int writingRowsCount)
        {
            var isWritedEmptyRow = false;
            var addedRowsCount = 0;
            var rowIndex = startRowIndex;
            // Заполненные строки отчета. Нумерация сквозная
            var endRowIndex = startRowIndex + writingRowsCount;
            // The loop ends when the queue is empty, the row limit is reached, or a table or row
            // cannot be placed.
            while (true)
            {
                var intermediateTable = DataLayer.Tables.FirstOrDefault();
                if (intermediateTable == null || rowIndex >= endRowIndex)
                {
                    break;
                }
                // Any state other than None for the source object drops its intermediate table
                // unwritten. The loop then looks at the next table without moving to another row.
                if (ObjectProcessingStates != null && ObjectProcessingStates.Get(intermediateTable.SourceObject) != ObjectProcessingState.None)
                {
                    DataLayer.RemoveTable(intermediateTable);
                    continue;
                }

                // New-page and unbreakable restrictions stop filling for this page. The table
                // stays queued for the next call.
                if (!CanWrite(intermediateTable, table, rowIndex, writingRowsCount))
                {
                    break;
                }

                // The flags are reset once the table is allowed to start. The following rows of
                // the same table are then not checked against page breaks again.
                intermediateTable.IsNewPageRequired = false;
                intermediateTable.IsUnbreakable = false;

                var intermediateTableRow = intermediateTable.Rows[0];
                if (CanWrite(intermediateTableRow, table, rowIndex))
                {
                    // The before-output event fires only for the first row written from a table.
                    // Later rows of the same table continue it.
                    if (!IsProcessingStarted(intermediateTable))
                    {
                        RaiseBeforeOutputIntermediateTable(intermediateTable, table, rowIndex);
                    }
                    var writingSuccessfull = Write(intermediateTableRow, table, rowIndex);
                    isWritedEmptyRow = true;
                    LastProcessedObject = intermediateTable.SourceObject;
                    LastWritedSectionTableRow = intermediateTableRow.SectionTableRow;
                    // An intermediate row is removed only when all its cells are empty. A row with
                    // leftover text stays first and is continued on the next report row or page.
                    if (intermediateTableRow.Cells.All(cell => cell.IsEmpty))
                    {
                        intermediateTable.RemoveRow(intermediateTableRow);
                    }

                    if (!intermediateTable.Rows.Any())
                    {
                        DataLayer.RemoveTable(intermediateTable);
                        if (IsProcessingStarted(intermediateTable))
                        {
                            RaiseAfterOutputIntermediateTable(intermediateTable, table, rowIndex);
                        }
                    }

                    // On an unsuccessful write, rowIndex is not advanced. The next iteration tries
                    // to put more data into the same report row.
                    if (!writingSuccessfull)
                    {
                        continue;
                    }
                }

                rowIndex += 1;
                addedRowsCount += 1;
                isWritedEmptyRow = false;
            }

            // A row that was written but not advanced past still counts as one added row.
            if (isWritedEmptyRow)
            {
                addedRowsCount++;
            }

            return addedRowsCount;
        }

        /// <summary>
        /// Проверка возможности записи промежуточных данных в отчет, начиная с указанной строки.
        /// </summary>
        /// <param name="intermediateTable">Таблица промежуточных данных.</param>
        /// <param name="table">Таблица отчета.</param>
        /// <param name="rowIndex">Строка таблицы отчета, с которой начинать вывод промежуточных данных.</param>
        /// <param name="writingRowsCount">Количество строк таблицы отчета, которые могут быть заполнены данными.</param>
        /// <returns><c>True</c>, если возможно; <c>False</c> - иначе.</returns>
        private bool CanWrite(IntermediateTable intermediateTable, Table table, int rowIndex, int writingRowsCount)
        {
            // Only row 0 that is fully empty counts as the start of a fresh page. Only there are
            // new-page and unbreakable restrictions waived.
            var isTableRowEmpty = rowIndex == 0 && IsTableRowEmpty(table, rowIndex);
            if (intermediateTable.IsNewPageRequired && !isTableRowEmpty)
            {
                return false;
            }

            // An unbreakable table that does not start a page is placed only if a trial run shows
            // all of it fits in the remaining rows.
            if (intermediateTable.IsUnbreakable && !isTableRowEmpty && !IsIntermediateTableFitInReportTable(intermediateTable, table, rowIndex, writingRowsCount))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверка возможности записи промежуточных данных в отчет, начиная с указанной строки.
        /// </summary>
        /// <param name="row">Строка таблицы промежуточных данных.</param>
        /// <param name="table">Таблица отчета.</param>
        /// <param name="rowIndex">Строка таблицы отчета, с которой начинать вывод промежуточных данных.</param>
        /// <returns><c>True</c>, если возможно; <c>False</c> - иначе.</returns>
        private bool CanWrite(IntermediateTableRow row, Table table, int rowIndex)
        {
            var isTableRowEmpty = IsTableRowEmpty(table, rowIndex);
            // The first row of an empty page always accepts data. This keeps a row that never fits
            // from stalling output forever.
            if (isTableRowEmpty && rowIndex == 0)
            {
                return true;
            }

            // Appending to a non-empty report row is allowed only when the data continues the same
            // template row and just one cell is affected.
            var isRowOfSameSection = row.SectionTableRow.Equals(LastWritedSectionTableRow);
            // Cells whose column lies beyond the report table are ignored when checking.
            var outputtedCells = row.Cells.Where(cell => cell.Column < table.Columns.Count).ToList();
            var canWriteCells = outputtedCells.Where(cell => CanWrite(cell, table[rowIndex, cell.Column])).ToList();
            // Every cell that is output must fit, otherwise the row is refused as a whole.
            if (canWriteCells.Count < outputtedCells.Count)
            {
                return false;
            }

            // Если строка пустая - добавили сразу 
            // Или не пустая, но уже выводили промежуточные данные тоже не пустые
            return isTableRowEmpty || (isRowOfSameSection && canWriteCells.Count == 1);
        }

        private bool Write(IntermediateTableRow row, Table table, int rowIndex)
        {
            RaiseBeforeFillReportTableRow(row, table, rowIndex);

            var numerator = row.Table.DataLayer.OutputModel.Numerator;
            var outputtedCells = row.Cells.Where(cell => cell.Column < table.Columns.Count).ToList();
            // Очищаем ячейки в промежуточной таблице, которые уже "решили" не выводить, ибо колонки в отчете нет
            // По идее при таком варианте "хвост" таблицы промежуточных данных ячейку отчета не затрагивает
            foreach (var cell in row.Cells.Except(outputtedCells))
            {
                ClearIntermediateCell(cell);
            }

            // A row whose output cells are all empty counts as successfully written, so the report
            // row is advanced.
            var isWritesWithoutNumeration = outputtedCells.All(item => item.IsEmpty);

            // The numbering cell is taken out of the general list. It is written first,
            // separately, and only when the numerator is enabled.
            var numerationCell = numerator.IsEnabled
                ? outputtedCells.FirstOrDefault(item => item.Column == numerator.Column)
                : null;
            if (numerationCell != null)
            {
                outputtedCells.Remove(numerationCell);
            }

            // Для единообьразия запись в нумерационную ячейку - точно первая запись (перед всеми, кроме номерационной)
            if (numerationCell != null)
            {
                var tableCell = table[rowIndex, numerationCell.Column];
                // На нее должен прийти номер строки таблицы. 
                // Но на следующую строку нумерация не должна выводиться
                var output = CheckIsTableWasntDividedBetweenPages();
                // The number text is copied only when the helper allows it. Otherwise just the
                // formatting is applied, so a continued row shows no second number.
                if (output)
                {
                    numerationCell.Image.CopyTo(tableCell.Image);
                    numerationCell.Text.CopyTo(tableCell.Text);
                }
                else
                {
                    tableCell.Image.SetParameters(numerationCell.Image.GetParameters());
                    tableCell.Text.SetParameters(numerationCell.Text.GetParameters());
                }
                tableCell.Attributes.SetDataSourceId(numerationCell.Row.Table.SourceObject.SourceId);
            }

            var writingSuccessfull = outputtedCells.Select(cell => Write(cell, table[rowIndex, cell.Column])).ToList().Contains(true);
            if (numerationCell != null)
            {
                // The numbering cell is cleared only after all other cells of the row are
                // consumed. Until then it stays to decide numbering on the following rows.
                if (outputtedCells.All(item => item.IsEmpty))
                {
                    ClearIntermediateCell(numerationCell);
                }
            }

            RaiseAfterFillReportTableRow(row, table, rowIndex);
            return writingSuccessfull || isWritesWithoutNumeration;

            // Returns true when the number itself should be written. That is always the case at
            // row 0 or when the numerator uses the service symbol on following lines. It is false
            // when the row continues the last written template row, or when its section is the one
            // most recently finished.
            bool CheckIsTableWasntDividedBetweenPages()
            {
                // Это будет первая выводимая строка (rowIndex == 0). 
                // Если по какой-то причине выводные данные прерваны (разделены между страницами), то сдвига быть не должно
                var serviceSymbolWillBeOutput = numerator.UseServiceSymbolOnFollowingLines || rowIndex == 0; 
                
                if (serviceSymbolWillBeOutput)
                {
                    return true;
                }

                if (LastWritedSectionTableRow == row.SectionTableRow)
                {
                    return false;
                }

                if (row.SectionTableRow.Table.Section == _PreviousWritedSection)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Проверка, может ли часть шаблона (таблица), промежуточные данные которой еще не разложены в отчет,
        /// "влезть" в таблицу отчета, начиная с указанной строки.
        /// </summary>
        /// <remarks>
        /// Для расчетов создается отчет с таблицей, своей схожей по размерам промежуточным данным.
        /// </remarks>
        /// <param name="intermediateTable">Таблица промежуточных данных.</param>
        /// <param name="table">Таблица отчета.</param>
        /// <param name="startRowIndex">Строка таблицы отчета, с которой начинать вывод промежуточных данных.</param>
        /// <param name="writingRowsCount">Количество строк таблицы отчета, которые могут быть заполнены данными.</param>
        /// <returns><c>True</c>, если промежуточные данные целиком умещаются в таблицу отчета.</returns>
        private bool IsIntermediateTableFitInReportTable(IntermediateTable intermediateTable,
            Table table,
            int startRowIndex,
            int writingRowsCount)
        {
            // The trial run uses a separate data layer, document and writer working on a copy of
            // the report table. The real queue and table are never changed by the check.
            var copyIntermediateDataLayer = new IntermediateDataLayer(intermediateTable.DataLayer.OutputModel);
            var copyIntermediateTable = copyIntermediateDataLayer.AddTable(intermediateTable.SectionTable);
            copyIntermediateTable.SourceObject = intermediateTable.SourceObject;
            // The flags are cleared on the copy. Otherwise the trial would apply the same
            // unbreakable check again to itself.
            copyIntermediateTable.IsUnbreakable = false;
            copyIntermediateTable.IsNewPageRequired = false;

            foreach (var intermediateTableRow in intermediateTable.Rows)
            {
                var copyIntermediateRow = copyIntermediateTable.AddRow(intermediateTableRow.SectionTableRow);
                foreach (var tableCell in intermediateTableRow.Cells)
                {
                    // An existing cell with the same column is reused, so the copy has no
                    // duplicate cells for one column.
                    var copyIntermediateCell = copyIntermediateRow.Cells.FirstOrDefault(item => item.Column == tableCell.Column) ??
                                               copyIntermediateRow.AddCell(tableCell.SectionTableCell);
                    tableCell.Image.CopyTo(copyIntermediateCell.Image);
                    tableCell.Text.CopyTo(copyIntermediateCell.Text);
                }
            }

            Document copyDocument = Document.Create(DocumentType.Document);
            var copyPage = copyDocument.Pages.Add();
            var copyTable = (Table)copyPage.Elements.AddCopy(table);
            var copyOutputWriter = new IntermediateDataLayerWriter(copyIntermediateDataLayer);
            // The copy writer starts from the same last row, last object and processing states.
            // Its decisions then match what the real write would do.
            copyOutputWriter.LastWritedSectionTableRow = LastWritedSectionTableRow;
            copyOutputWriter.LastProcessedObject = LastProcessedObject;
            copyOutputWriter.ObjectProcessingStates = ObjectProcessingStates;
            copyOutputWriter.Write(copyTable, startRowIndex, writingRowsCount);
            // The table fits only if the trial consumed every one of its rows.
            return !copyIntermediateTable.Rows.Any();
        }

        private bool IsProcessingStarted(IntermediateTable intermediateTable)
        {
            // Processing counts as started when the last written row belongs to this template
            // table and the last processed object has the same source id.
            var result = intermediateTable.SectionTable == LastWritedSectionTableRow?.Table &&
                          intermediateTable.SourceObject.SourceId == LastProcessedObject?.SourceId;
            return result;
        }

        #endregion

        #region Вызов событий

        private void RaiseBeforeOutputIntermediateTable(IntermediateTable intermediateTable, Table table, int currentRowIndex)
        {
            BeforeOutputIntermediateTable?.Invoke(this, new OutputObjectEventArgs(intermediateTable, table, currentRowIndex));
        }

        private void RaiseAfterOutputIntermediateTable(IntermediateTable intermediateTable, Table table, int currentRowIndex)
        {
            // The section is recorded before handlers run. The numbering helper compares against
            // it to avoid repeating numbers after a finished section.
            _PreviousWritedSection = intermediateTable.SectionTable.Section;
            AfterOutputIntermediateTable?.Invoke(this, new OutputObjectEventArgs(intermediateTable, table, currentRowIndex));
        }

        private void RaiseBeforeFillReportTableRow(IntermediateTableRow intermediateTableRow, Table table, int reportTableRowIndex)
        {
            BeforeFillReportTableRow?.Invoke(this, new FillReportTableRowEventArgs(intermediateTableRow, table, reportTableRowIndex));
        }

        private void RaiseAfterFillReportTableRow(IntermediateTableRow intermediateTableRow, Table table, int reportTableRowIndex)
        {
            AfterFillReportTableRow?.Invoke(this, new FillReportTableRowEventArgs(intermediateTableRow, table, reportTableRowIndex));
        }

        #endregion

        internal static void ClearIntermediateCell(IntermediateTableCell cell)
        {
            cell.Image.Clear();
            cell.Text.Value = string.Empty;
        }

        #endregion
    }

    #region class MatchedPage

    internal class MatchedPage
    {
        public Page Page { get; set; }

        public PageEssentials Essentials { get; set; }

        public PageStatus Status { get; set; }
    }

    #endregion

    #region class NamedListsDictionary<TItem>

    /// <summary>
    /// Словарь именованных множеств элементов.
    /// </summary>
    /// <typeparam name="TItem">Тип элементов множеств.</typeparam>
    internal class NamedListsDictionary<TItem> : IDictionary<string, HashSet<TItem>>
    {
        private readonly IDictionary<string, HashSet<TItem>> _Items;

        public NamedListsDictionary()
        {
            _Items = new Dictionary<string, HashSet<TItem>>();
        }

        #region Свойства

        public int Count => _Items.Count;

        public bool IsReadOnly => _Items.IsReadOnly;

        /// <summary>
        /// Получает все имена списков
        /// </summary>
        public ICollection<string> Keys => _Items.Keys;

        /// <summary>
        /// Получает все списки
        /// </summary>
        public ICollection<HashSet<TItem>> Values => _Items.Values;

        #endregion

        #region Методы

        /// <summary>
        /// Получает множество вхождений для заданного имени списка
        /// </summary>
        /// <param name="key">Имя списка.</param>
        /// <returns>Множество вхождений, коллекция будет пустой, если список с заданным именем не найден</returns>
        public HashSet<TItem> this[string key]
        {
            // A missing name returns a new empty set that is not stored. Items added to that set
            // are lost unless it is assigned back through the setter.
            get => _Items.TryGetValue(key, out var value) ? value : new HashSet<TItem>();
            set => _Items[key] = value;
        }

        public void Add(KeyValuePair<string, HashSet<TItem>> item)
        {
            _Items.Add(item);
        }

        public void Add(string key, HashSet<TItem> value)
        {
            _Items.Add(key, value);
        }

        public void Clear()
        {
            _Items.Clear();
        }

        public bool Contains(KeyValuePair<string, HashSet<TItem>> item)
        {
            return _Items.Contains(item);
        }

        public bool ContainsKey(string key)
        {
            return _Items.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<string, HashSet<TItem>>[] array, int arrayIndex)
        {
            _Items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<string, HashSet<TItem>>> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        public bool Remove(KeyValuePair<string, HashSet<TItem>> item)
        {
            return _Items.Remove(item);
        }

        public bool Remove(string key)
        {
            return _Items.Remove(key);
        }

        public bool TryGetValue(string key, out HashSet<TItem> value)
        {
            return _Items.TryGetValue(key, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    #endregion

    #region ObjectProcessingStates.cs

    /// <summary>
    /// Stores per-object processing states keyed by object Id. None is never stored: it is
    /// represented by the absence of a key.
    /// </summary>
    internal class ObjectProcessingStates
    {
        private readonly Dictionary<Guid, ObjectProcessingState> _ObjectsProcessingStates;

        #region Конструкторы

        internal ObjectProcessingStates()
        {
            _ObjectsProcessingStates = new Dictionary<Guid, ObjectProcessingState>();
        }

        #endregion

        #region Методы

        #region Public

        public void Clear()
        {
            _ObjectsProcessingStates.Clear();
        }

        public ObjectProcessingState Get(ProcessableObject obj)
        {
            // A null object is rejected rather than reported as None.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (!_ObjectsProcessingStates.ContainsKey(obj.Id))
            {
                return ObjectProcessingState.None;
            }
            return _ObjectsProcessingStates[obj.Id];
        }

        public void Set(ProcessableObject obj, ObjectProcessingState state)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            // Setting None removes the entry, so Get returns None for the object afterwards.
            if (state == ObjectProcessingState.None)
            {
                _ObjectsProcessingStates.Remove(obj.Id);
                return;
            }
            if (_ObjectsProcessingStates.ContainsKey(obj.Id))
            {
                _ObjectsProcessingStates[obj.Id] = state;
                return;
            }
            _ObjectsProcessingStates.Add(obj.Id, state);
        }

        #endregion

        #region Internal

        internal void Restore(Dictionary<Guid, ObjectProcessingState> source)
        {
            // Restore replaces every current state with the contents of the source dictionary.
            _ObjectsProcessingStates.Clear();
            foreach (var keyValuePair in source)
            {
                _ObjectsProcessingStates.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        internal Dictionary<Guid, ObjectProcessingState> Save()
        {
            // Save returns a new dictionary. Later changes to this instance do not affect the
            // saved snapshot.
            return _ObjectsProcessingStates.ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        #endregion

        #endregion
    }

    #endregion

    #region OrderedHashSet.cs

    /// <summary>
    /// Список без повторений с поддержкой порядка и обращения по позиции.
    /// </summary>
    /// <typeparam name="T">Тип элементов списка.</typeparam>
    internal class OrderedHashSet<T> : ICollection<T>
    {
        /// <summary>
        /// The dictionary maps each item to its node in the list. This gives hashed lookup together
        /// with ordered storage, and both must always be updated together.
        /// </summary>
        private readonly IDictionary<T, LinkedListNode<T>> _Dictionary;

        private readonly LinkedList<T> _LinkedList;

        #region Конструкторы

        /// <summary>
        /// Создание экземпляра списка без повторений.
        /// </summary>
        public OrderedHashSet()
            : this(0, EqualityComparer<T>.Default)
        {
        }

        /// <summary>
        /// Создание экземпляра списка без повторений с указанным начальным размером.
        /// </summary>
        /// <param name="capacity">Размер по умолчанию.</param>
        public OrderedHashSet(int capacity)
            : this(capacity, EqualityComparer<T>.Default)
        {
        }

        /// <summary>
        /// Создание экземпляра списка без повторений, заполненного указанными элементами.
        /// </summary>
        /// <param name="items">Начальные элементы списка.</param>
        public OrderedHashSet(IEnumerable<T> items)
            : this(EqualityComparer<T>.Default)
        {
            AddRange(items);
        }

        /// <summary>
        /// Создание экземпляра списка без повторений с указанным компаратором.
        /// </summary>
        /// <param name="comparer">Используемый при работе компаратор.</param>
        public OrderedHashSet(IEqualityComparer<T> comparer)
            : this(0, comparer)
        {
        }

        /// <summary>
        /// Создание экземпляра списка без повторений с указанным размером по умолчанию.
        /// </summary>
        /// <param name="capacity">Размер по умолчанию.</param>
        /// <param name="comparer">Используемый при работе компаратор.</param>
        public OrderedHashSet(int capacity, IEqualityComparer<T> comparer)
        {
            _Dictionary = new Dictionary<T, LinkedListNode<T>>(capacity, comparer);
            _LinkedList = new LinkedList<T>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Количество элементов.
        /// </summary>
        public int Count => _Dictionary.Count;

        /// <summary>
        /// Признак коллекции только для чтения.
        /// </summary>
        public virtual bool IsReadOnly => ((IDictionary)_Dictionary).IsReadOnly;

        /// <summary>
        /// Получение элемента по указанной позиции.
        /// </summary>
        /// <param name="index">Позиция.</param>
        /// <returns>Элемент.</returns>
        /// <remarks>
        /// Поиск выполняется с использованием Linq методов.
        /// </remarks>
        public T this[int index] => _LinkedList.ElementAt(index);

        #endregion

        #region Методы

        /// <summary>
        /// Добавление заданного элемента. 
        /// Заданный элемент добавляется в конец списка. 
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        /// <exception cref="ArgumentNullException">Передан null. </exception>
        /// <remarks>
        /// Если элемент уже содержится в списке, значение не изменится. 
        /// </remarks>
        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        /// <summary>
        /// Добавление заданного элемента. 
        /// Заданный элемент добавляется в конец списка. 
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        /// <exception cref="ArgumentNullException">Передан null. </exception>
        /// <remarks>
        /// Если элемент уже содержится в списке, значение не изменится. 
        /// </remarks>
        public void Add(T item)
        {
            // Null items are rejected, because they cannot serve as dictionary keys.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // A duplicate is ignored and keeps its original position.
            if (_Dictionary.ContainsKey(item))
            {
                return;
            }

            var node = _LinkedList.AddLast(item);
            _Dictionary.Add(item, node);
        }

        /// <summary>
        /// Добавление серии элементов. 
        /// </summary>
        /// <param name="items">Добавляемые элементы.</param>
        /// <exception cref="ArgumentNullException">Передан null. </exception>
        /// <remarks>
        /// Если элементы уже содержится в списке, значение не изменится. 
        /// </remarks>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                // A null sequence is treated as empty instead of throwing.
                items = Enumerable.Empty<T>();
            }

            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Очистка содержимого.
        /// </summary>
        public void Clear()
        {
            _LinkedList.Clear();
            _Dictionary.Clear();
        }

        /// <summary>
        /// Наличие заданного элемента.
        /// </summary>
        /// <param name="item">Проверяемый элемент.</param>
        /// <returns><value>True</value> — если в коллекции содержится заданный элемент, иначе <value>False</value>.</returns>
        /// <remarks>
        /// Поиск выполняется без учета порядка. 
        /// </remarks>
        public bool Contains(T item)
        {
            // A null item is reported as absent instead of causing a dictionary exception.
            if (item == null)
            {
                return false;
            }

            return _Dictionary.ContainsKey(item);
        }

        /// <summary>
        /// Копирования элементов коллекции, начиная с заданной позиции.
        /// </summary>
        /// <param name="array">Массив для заполнения значениями элементами коллекции.</param>
        /// <param name="arrayIndex">Позиция, с которой необходимо начать копирования.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _LinkedList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Возвращает энумератор для списка.
        /// </summary>
        /// <returns>Энумератор для списка.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return _LinkedList.GetEnumerator();
        }

        /// <summary>
        /// Возвращает энумератор для списка.
        /// </summary>
        /// <returns>Энумератор для списка.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Добавление заданного элемента по указанной позиции. 
        /// </summary>
        /// <param name="index">Позиция, куда необходимо добавить.</param>
        /// <param name="item">Добавляемый элемент.</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="ArgumentNullException">Передан null. </exception>
        /// <remarks>
        /// Если элемент уже содержится в списке, значение не изменится. 
        /// </remarks>
        public void Insert(int index, T item)
        {
            if (index < 0 || index > _LinkedList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Inserting at Count is the same as appending.
            if (index == _LinkedList.Count)
            {
                Add(item);
                return;
            }

            // A duplicate is ignored without moving the existing item.
            if (_Dictionary.ContainsKey(item))
            {
                return;
            }
            // The node currently at the index is located and the new item is placed before it. For
            // example, inserting x at 1 into [a, b, c] gives [a, x, b, c].
            var node = _Dictionary[_LinkedList.ElementAt(index)];
            var newNode = _LinkedList.AddBefore(node, item);
            _Dictionary.Add(item, newNode);
        }

        /// <summary>
        /// Перемещение элемента, находившегося в позиции <value paramref="oldIndex"/>, в позицию <value paramref="newIndex"/>.
        /// </summary>
        /// <param name="oldIndex">Текущий индекс элемента.</param>
        /// <param name="newIndex">Новый индекс элемента.</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= _LinkedList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(oldIndex));
            }

            // newIndex must be a valid position in the list before the move.
            if (newIndex < 0 || newIndex > _LinkedList.Count - 1)
            {
                throw new ArgumentOutOfRangeException(nameof(newIndex));
            }

            if (oldIndex == newIndex)
            {
                return;
            }

            var oldNode = _Dictionary[_LinkedList.ElementAt(oldIndex)];
            // After the node is removed the list is one shorter, so newIndex equal to the new
            // Count means appending. For example, moving index 0 to 2 in [a, b, c] gives [b, c,
            // a].
            _LinkedList.Remove(oldNode);
            if (newIndex == _LinkedList.Count)
            {
                _LinkedList.AddLast(oldNode);
                return;
            }

            var newNextNode = _Dictionary[_LinkedList.ElementAt(newIndex)];
            // The same node is reinserted, so the dictionary entry still points to it and needs no
            // update.
            _LinkedList.AddBefore(newNextNode, oldNode);
        }

        /// <summary>
        /// Удаление заданного элемента.
        /// </summary>
        /// <param name="item">Удаляемый элемент.</param>
        /// <returns><value>True</value> — если элемент был удален, иначе <value>False</value>.</returns>
        /// <remarks>
        /// Поиск выполняется без учета порядка. 
        /// </remarks>
        public bool Remove(T item)
        {
            if (item == null)
            {
                return false;
            }

            if (!_Dictionary.TryGetValue(item, out var node))
            {
                return false;
            }

            // The item is removed from both structures so they stay in step.
            _Dictionary.Remove(item);
            _LinkedList.Remove(node);
            return true;
        }

        #endregion
    }

    #endregion
}
