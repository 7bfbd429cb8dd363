/*
 * Arguments for filling a data layer from a non-null output model; the layer is stored as the
 * original source and cast back.
 */
using System;

namespace Welletec.Reports.Builder;

public class FillDataLayerEventArgs : ReportBuilderEventArgs
{
    internal FillDataLayerEventArgs(IntermediateDataLayer dataLayer, OutputModel model) : base(dataLayer)
    {
        Model = model ?? throw new ArgumentNullException(nameof(model));
    }

    public IntermediateDataLayer DataLayer => (IntermediateDataLayer)OriginalSource;

    public OutputModel Model { get; }
}
