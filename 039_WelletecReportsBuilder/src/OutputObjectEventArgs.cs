/*
 * Arguments for outputting an intermediate table to a target table row; the intermediate table is
 * the original source.
 */
using System;

namespace Welletec.Reports.Builder;

public class OutputObjectEventArgs : ReportBuilderEventArgs
{
    internal OutputObjectEventArgs(IntermediateTable table, Table outputTable, int outputTableRowIndex) : base(table)
    {
        OutputTable = outputTable ?? throw new ArgumentNullException(nameof(outputTable));
        // The row index is not range-checked.
        OutputTableRowIndex = outputTableRowIndex;
    }

    public IntermediateTable IntermediateTable => (IntermediateTable)OriginalSource;

    public Table OutputTable { get; }

    public int OutputTableRowIndex { get; }
}
