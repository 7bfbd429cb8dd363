/*
 * Page arguments plus a settable next page index and a delete flag.
 */
using System.Collections.Generic;

namespace Welletec.Reports.Builder;

public class AfterFillPageEventArgs : BeforeFillPageEventArgs
{
    public AfterFillPageEventArgs(DocumentBuilder documentBuilder, Page page, IReadOnlyList<IntermediateDataLayer> dataLayers)
        : base(documentBuilder, page, dataLayers)
    {
        // Defaults to the last template page: five pages give 4, none gives -1.
        NextPageIndex = DocumentBuilder.Template.Pages.Count - 1;
    }

    public int NextPageIndex { get; set; }

    public bool DeleteCurrentPage { get; set; }
}
