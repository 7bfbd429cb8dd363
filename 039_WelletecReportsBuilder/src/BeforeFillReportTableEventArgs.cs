/*
 * Carries the data layer and report table before filling, with a numbering counter handlers can
 * change.
 */
using System;

namespace Welletec.Reports.Builder;

public class BeforeFillReportTableEventArgs(
    IntermediateDataLayer dataLayer,
    Table reportTable,
    int currentNumerationNumber) : EventArgs
{
    public IntermediateDataLayer DataLayer { get; } = dataLayer;
    public Table ReportTable { get; } = reportTable;
    public int CurrentNumerationNumber { get; set; } = currentNumerationNumber;
}
