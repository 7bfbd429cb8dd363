/*
 * Arguments for writing one intermediate row into a report table row.
 */
using System;

namespace Welletec.Reports.Builder;

public class FillReportTableRowEventArgs : ReportBuilderEventArgs
{
    /// <summary>
    /// The row is stored as the original source and cast back below; only the table is
    /// null-checked.
    /// </summary>
    internal FillReportTableRowEventArgs(IntermediateTableRow intermediateTableRow, Table reportTable, int reportTableRowIndex) : base(intermediateTableRow)
    {
        ReportTable = reportTable ?? throw new ArgumentNullException(nameof(reportTable));
        ReportTableRowIndex = reportTableRowIndex;
    }

    public IntermediateTableRow IntermediateTableRow => (IntermediateTableRow)OriginalSource;

    public Table ReportTable { get; }

    public int ReportTableRowIndex { get; }
}
