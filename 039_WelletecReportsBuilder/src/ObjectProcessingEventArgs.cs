/*
 * Wraps an intermediate table as the original source, cast back by Table.
 */
namespace Welletec.Reports.Builder;

public class ObjectProcessingEventArgs : ReportBuilderEventArgs
{
    internal ObjectProcessingEventArgs(IntermediateTable table) : base(table)
    {
    }

    public IntermediateTable Table => (IntermediateTable)OriginalSource;
}
