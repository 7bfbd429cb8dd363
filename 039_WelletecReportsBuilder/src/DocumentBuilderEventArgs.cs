/*
 * Base for document events, exposing the builder, which is also the original source, with its
 * type.
 */
namespace Welletec.Reports.Builder;

public class DocumentBuilderEventArgs : ReportBuilderEventArgs
{
    internal DocumentBuilderEventArgs(DocumentBuilder documentBuilder) : base(documentBuilder)
    {
        this.DocumentBuilder = documentBuilder;
    }

    public DocumentBuilder DocumentBuilder { get; }
}
