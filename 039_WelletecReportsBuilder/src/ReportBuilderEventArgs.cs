/*
 * Base event arguments holding the object an event came from, which subclasses cast back.
 */
using System;

namespace Welletec.Reports.Builder;

public class ReportBuilderEventArgs : EventArgs
{
    public ReportBuilderEventArgs(object originalSource)
    {
        OriginalSource = originalSource;
    }

    public object OriginalSource { get; }
}
