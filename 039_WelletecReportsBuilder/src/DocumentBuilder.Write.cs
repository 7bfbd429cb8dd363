/*
 * Writes intermediate data layers into report tables and numbers their rows.
 * IntermediateDataLayersWriter keeps one Writer per data layer, created on first use with the
 * document builder's shared processing states, so a layer continued over several pages reuses the
 * same writer and its running row number. Writer.Write lets its base class fill the rows. It then
 * stamps the table with attributes: first source id, cell texts, hash, used source ids and written
 * row count. After that it appends row numbers, and fill events are raised before and after.
 * Handlers attached in the constructor pass the base writer's row events to ReportBuilderEvents,
 * and its output events only for section main tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    // Методы класса DocumentBuilder, относящиеся к формированию отчета (таблицы).
    public partial class DocumentBuilder
    {
        // Внутренний класс писателя для промежуточных слоёв данных.
        private sealed class IntermediateDataLayersWriter
        {
            // Внутренний класс писателя для промежуточного слоя данных.
            private sealed class Writer : IntermediateDataLayerWriter
            {
                /// <summary>
                /// Running row number for this layer; it lives as long as the writer, so numbering
                /// can carry over from one table (page) to the next.
                /// </summary>
                private readonly RowNumbersEnumerator _Numerator;
                private readonly ReportBuilderEvents _Events;

                /// <summary>
                /// The four handlers subscribed here are what connect the base writer's events to
                /// the builder-wide ReportBuilderEvents.
                /// </summary>
                public Writer(IntermediateDataLayer dataLayer, ReportBuilderEvents events)
                    : base(dataLayer)
                {
                    _Numerator = new RowNumbersEnumerator(dataLayer.OutputModel.Numerator);
                    _Events = events;

                    BeforeOutputIntermediateTable += OnBeforeOutputIntermediateTable;
                    AfterOutputIntermediateTable += OnAfterOutputIntermediateTable;

                    BeforeFillReportTableRow += OnBeforeFillReportTableRow;
                    AfterFillReportTableRow += OnAfterFillReportTableRow;
                }

                // Записывает данные в Таблицу документа
                public override int Write(Table table, int startRowIndex, int writingRowsCount)
                {
                    // A layer with no tables left, or a target table without rows or columns,
                    // yields 0 written rows; the caller then treats this output area as unfilled.
                    if (DataLayer.Tables.Count == 0 || table.Rows.Count == 0 || table.Columns.Count == 0)
                    {
                        return 0;
                    }
                    // The source id of the layer's first pending table is read before the base
                    // writer runs.
                    table.Attributes.Add("FirstRowSourceId", AttributeValueType.String).Value =
                        DataLayer.Tables.First().SourceObject.SourceId;
                    // Without end-to-end numbering each table restarts at Start; with it the
                    // counter continues, e.g. Start 1, step 1, previous table ended after 12 gives
                    // 13 here instead of 1.
                    if (!DataLayer.OutputModel.Numerator.IsTablesEndToEndNumberingEnabled)
                    {
                        _Numerator.CurrentNumber = DataLayer.OutputModel.Numerator.Start;
                    }
                    // Handlers of the before event may replace the starting number, which is read
                    // back in RaiseBeforeFillReportTable.
                    RaiseBeforeFillReportTable(table);
                    int writedRows = base.Write(table, startRowIndex, writingRowsCount);

                    // Cell texts are copied into IntermediateCellText before SetRowNumbers appends
                    // numbers, so the stored texts and the hash below exclude row numbers.
                    HashSet<string> usedSourceObjectIds = new HashSet<string>();
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        for (int j = 0; j < table.Columns.Count; j++)
                        {
                            var tableCell = table[i, j];
                            string sourceId = tableCell.Attributes.GetDataSourceId();
                            if (!string.IsNullOrWhiteSpace(sourceId))
                            {
                                tableCell.Attributes.Add("IntermediateCellText", AttributeValueType.String).Value =
                                    tableCell.Text.Value;
                                usedSourceObjectIds.Add(sourceId);
                            }
                        }
                    }
                    usedSourceObjectIds.Remove(String.Empty);
                    table.Attributes.SetHash(HashCalculator.Calculate(table));
                    table.Attributes.SetUsedSourceObjectIds(usedSourceObjectIds);
                    table.Attributes.Add("WritedRowsCount", AttributeValueType.Int).Value = writedRows;
                    // Numbering runs after the hash and attributes are set, and before the after
                    // event sees the finished table.
                    SetRowNumbers(table, writedRows);

                    // The after event can change the counter that the next table of this layer
                    // will start from.
                    RaiseAfterFillReportTable(table, writedRows);

                    return writedRows;
                }

                /// <summary>
                /// Appends the counter to the numbering column of every row, filled or not,
                /// advancing once per row. Rows past writedRowsCount take the text style of the
                /// last written row or, when nothing was written, of the numbering cell in the
                /// first row of the first section main table that has that column. Example: 10
                /// rows, 7 written, Start 1, step 1: rows get 1 to 10, rows 8 to 10 styled like row
                /// 7.
                /// </summary>
                private void SetRowNumbers(Table table, int writedRowsCount)
                {
                    Numerator numerator = DataLayer.OutputModel.Numerator;
                    // Nothing is numbered when numbering is off or its column lies outside this
                    // table.
                    if (!numerator.IsEnabled || numerator.Column >= table.Columns.Count)
                    {
                        return;
                    }

                    TextParameters textParameters = null;
                    if (writedRowsCount < table.Rows.Count)
                    {
                        if (writedRowsCount == 0)
                        {
                            OutputModelSection target = DataLayer.OutputModel.Sections.FirstOrDefault(
                                item => item.MainTable.Columns.Count > DataLayer.OutputModel.Numerator.Column);
                            if (target != null)
                            {
                                textParameters = target.MainTable[0, numerator.Column].TextParameters;
                            }
                        }
                        else
                        {
                            textParameters = table[writedRowsCount - 1, numerator.Column].Text.GetParameters();
                        }
                    }
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        TableCell tableCell = table[i, numerator.Column];
                        // The number is appended to whatever text the cell already holds.
                        tableCell.Text.Value += _Numerator.Value;
                        if (i >= writedRowsCount)
                        {
                            tableCell.Text.SetParameters(textParameters);
                        }
                        _Numerator.Next();
                    }
                }

                /// <summary>
                /// The current number goes out in the event args and whatever a handler leaves
                /// there becomes the new current number.
                /// </summary>
                private void RaiseBeforeFillReportTable(Table table)
                {
                    var args = new BeforeFillReportTableEventArgs(DataLayer, table, _Numerator.CurrentNumber);
                    _Events.RaiseBeforeFillReportTable(args);
                    _Numerator.CurrentNumber = args.CurrentNumerationNumber;
                }

                private void RaiseAfterFillReportTable(Table table, int writedRowsCount)
                {
                    var args = new AfterFillReportTableEventArgs(DataLayer, table, _Numerator.CurrentNumber, writedRowsCount);
                    _Events.RaiseAfterFillReportTable(args);
                    _Numerator.CurrentNumber = args.CurrentNumerationNumber;
                }

                private void OnBeforeOutputIntermediateTable(object sender, OutputObjectEventArgs args)
                {
                    var intermediateTable = args.IntermediateTable;
                    // Casting to object forces a reference comparison, so only output into the
                    // section's main table is reported as an object output.
                    if ((object)intermediateTable.SectionTable == intermediateTable.SectionTable.Section.MainTable)
                    {
                        _Events.RaiseBeforeOutputObject(args);
                    }
                }

                private void OnAfterOutputIntermediateTable(object sender, OutputObjectEventArgs args)
                {
                    var intermediateTable = args.IntermediateTable;
                    if ((object)intermediateTable.SectionTable == intermediateTable.SectionTable.Section.MainTable)
                    {
                        _Events.RaiseAfterOutputObject(args);
                    }
                }

                private void OnBeforeFillReportTableRow(object sender, FillReportTableRowEventArgs args)
                {
                    _Events.RaiseBeforeFillReportTableRow(args);
                }

                private void OnAfterFillReportTableRow(object sender, FillReportTableRowEventArgs args)
                {
                    _Events.RaiseAfterFillReportTableRow(args);
                }
            }

            // Внутренний класс перечислителя номеров строк.
            private sealed class RowNumbersEnumerator
            {
                /// <summary>
                /// Formats and advances row numbers; it has effect only while the numerator is
                /// enabled.
                /// </summary>
                private readonly Numerator _Numerator;

                public RowNumbersEnumerator(Numerator numerator)
                {
                    _Numerator = numerator ?? throw new ArgumentNullException(nameof(numerator));

                    CurrentNumber = _Numerator.Start;
                }

                public int CurrentNumber { get; set; }

                public string Value
                {
                    get
                    {
                        if (!_Numerator.IsEnabled)
                        {
                            return string.Empty;
                        }

                        // Pads to at least DigitsMinCount digits, e.g. 7 with DigitsMinCount 3
                        // gives "007".
                        return CurrentNumber.ToString($"D{_Numerator.DigitsMinCount}");
                    }
                }

                public void Next()
                {
                    if (_Numerator.IsEnabled)
                    {
                        CurrentNumber += _Numerator.Increment;
                    }
                }
            }

            /// <summary>
            /// Keyed by layer reference, so each layer keeps exactly one writer, and with it one
            /// row counter, across pages.
            /// </summary>
            private readonly Dictionary<IntermediateDataLayer, Writer> _Writers;
            private readonly DocumentBuilder _DocumentBuilder;

            public IntermediateDataLayersWriter(DocumentBuilder documentBuilder)
            {
                _DocumentBuilder = documentBuilder;
                _Writers = new Dictionary<IntermediateDataLayer, Writer>();
            }

            public ReportBuilderEvents Events { get; set; }

            public int Write(IntermediateDataLayer dataLayer, Table table)
            {
                // Always writes the whole table, starting from row 0.
                return GetWriter(dataLayer).Write(table, 0, table.Rows.Count);
            }

            private Writer GetWriter(IntermediateDataLayer dataLayer)
            {
                if (!_Writers.ContainsKey(dataLayer))
                {
                    // Events is read when the writer is created; later changes to Events do not
                    // reach writers already cached.
                    Writer writer = new Writer(dataLayer, Events)
                    {
                        ObjectProcessingStates = _DocumentBuilder.States
                    };
                    _Writers.Add(dataLayer, writer);
                }

                return _Writers[dataLayer];
            }
        }
    }
}
