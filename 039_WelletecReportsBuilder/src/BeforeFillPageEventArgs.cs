/*
 * Page-fill arguments carrying the builder, page and data layers; Handled comes from
 * HandledEventArgs, and BreakDocument lets a handler stop the document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welletec.Reports.Builder;

public class BeforeFillPageEventArgs : HandledEventArgs
{
    public BeforeFillPageEventArgs(DocumentBuilder documentBuilder, Page page, IReadOnlyList<IntermediateDataLayer> dataLayers)
    {
        DocumentBuilder = documentBuilder ?? throw new ArgumentNullException(nameof(documentBuilder));
        // Only the builder and page are null-checked; the data layers may be null.
        DataLayers = dataLayers;
        Page = page ?? throw new ArgumentNullException(nameof(page));
        BreakDocument = false;
    }

    public bool BreakDocument { get; set; }

    public DocumentBuilder DocumentBuilder { get; }

    public IReadOnlyList<IntermediateDataLayer> DataLayers { get; }

    public Page Page { get; }
}
