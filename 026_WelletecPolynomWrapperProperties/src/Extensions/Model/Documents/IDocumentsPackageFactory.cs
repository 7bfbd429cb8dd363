/*
 * Declares a disposable factory that turns data records into document package objects: catalogs,
 * catalog nodes, documents, owned document links, inner files and files. It also builds a files
 * owner behavior from an IFilesOwner.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentsPackageFactory : IModelObjectsFactory, IDisposable
{
    IDocumentGroup CreateDocumentCatalogNode(IDocumentGroupData data);

    IDocument CreateDocument(IDocumentData data);

    IOwnedDocument CreateOwnerDocuments(IOwnedDocumentData data);

    IInnerFile CreateInnerFile(IInnerFileData data);

    IFile CreateFile(IFileData data);

    IDocumentCatalog CreateDocumentCatalog(IDocumentCatalogData data);

    IFilesOwnerBehavior CreateFilesOwnerBehavior(IFilesOwner filesOwner);
}
