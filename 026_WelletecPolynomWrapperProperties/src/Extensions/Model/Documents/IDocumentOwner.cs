/*
 * Declares an object that owns documents. It sees them both as documents and as IOwnedDocument
 * link objects, with Ensure, Get and Remove methods keyed by document that mirror those on
 * IDocument.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentOwner : IAbleToHaveId, IModelObject
{
    IDocumentOwnerData Data { get; }

    IModelCollection<IOwnedDocument> AllDocuments { get; }

    IModelCollection<IDocument> Documents { get; }

    IModelCollection<IOwnedDocument> OwnerDocumentsData { get; }

    IOwnedDocument EnsureRoleDocument(IDocument obj);

    IOwnedDocument GetRoleDocument(IDocument obj);

    bool RemoveRoleDocument(IDocument obj);
}
