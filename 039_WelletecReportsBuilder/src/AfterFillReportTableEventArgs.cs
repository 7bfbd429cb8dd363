/*
 * Carries the data layer, report table, rows written and a numbering counter.
 */
using System;

namespace Welletec.Reports.Builder;

public class AfterFillReportTableEventArgs(
    IntermediateDataLayer dataLayer,
    Table reportTable,
    int currentNumerationNumber,
    int writedRowsCount) : EventArgs
{
    public IntermediateDataLayer DataLayer { get; } = dataLayer;
    public Table ReportTable { get; } = reportTable;
    /// <summary>
    /// The only settable member, so handlers can change the numbering.
    /// </summary>
    public int CurrentNumerationNumber { get; set; } = currentNumerationNumber;
    public int WritedRowsCount { get; } = writedRowsCount;
}
