/*
 * Declares an identifiable object that documents are linked to and unlinked from. It offers two
 * read-only views: all owned documents and the documents themselves.
 */
namespace Welletec.Polynom.Api;

public interface IDocumentOwner : IAbleToHaveId
{
    IApiReadOnlyCollection<IOwnedDocument> AllDocuments { get; }
    IApiReadOnlyCollection<IDocument> Documents { get; }
    void LinkDocument(IDocument document);
    bool UnlinkDocument(IDocument document);
}
