/*
 * Document-start arguments whose handler can move the first page index, which defaults to the
 * builder's, or skip the document.
 */
namespace Welletec.Reports.Builder;

public class BeforeBuildDocumentEventArgs : DocumentBuilderEventArgs
{
    internal BeforeBuildDocumentEventArgs(DocumentBuilder documentBuilder) : base(documentBuilder)
    {
        FirstPageIndex = documentBuilder.StartFirstPageIndex;
        SkipDocument = false;
    }

    public int FirstPageIndex { get; set; }

    public bool SkipDocument { get; set; }
}
