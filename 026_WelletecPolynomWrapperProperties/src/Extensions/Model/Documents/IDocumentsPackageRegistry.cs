/*
 * Declares the documents registry. It exposes its factory and takes an Init call with the
 * properties model registry. It creates catalogs, catalog nodes, documents and files, and looks
 * each of them up again by Guid or by data record. Nodes can be created under a catalog or under
 * another group, each with or without an explicit Guid. File bodies are passed as byte arrays, and
 * the registry also offers an inner-file ensure call and an int hash over a body.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentsPackageRegistry : IModelRegistry
{
    IDocumentsPackageFactory ModelObjectsFactory { get; }

    void Init(IPropertiesModelRegistry registry);

    IFile CreateFile(byte[] body, string name, IFilesOwner filesOwner, Guid id);

    IDocumentGroup CreateDocumentCatalogNode(Guid id, IDocumentCatalog documentCatalog, string name);

    IDocumentGroup CreateDocumentCatalogNode(Guid id, IDocumentGroup documentGroup, string name);

    IDocumentGroup CreateDocumentCatalogNode(IDocumentCatalog documentCatalog, string name);

    IDocumentGroup CreateDocumentCatalogNode(IDocumentGroup documentGroup, string name);

    IDocumentCatalog CreateDocumentCatalog(IReference reference);

    IDocumentCatalog CreateDocumentCatalog(Guid id, IReference reference);

    IInnerFile EnsureInnerFile(byte[] body);

    /// <summary>
    /// The result is typed as IEnumerable rather than as a collection, so callers get no count or
    /// indexing and must enumerate it.
    /// </summary>
    IEnumerable<IFile> RequestDocumentFilesLazy(IDocument document);

    /// <summary>
    /// The hash is an int, so it has only 2^32 possible values and two different bodies can give
    /// the same hash.
    /// </summary>
    int GetInnerFileHash(byte[] body);

    IDocument CreateDocument(Guid id, IDocumentGroup documentGroup, string name, byte protection);

    IDocument CreateDocument(IDocumentGroup documentGroup, string name, byte protection);

    IDocumentCatalog GetDocumentCatalog(Guid id);
    IDocumentCatalog GetDocumentCatalog(IDocumentCatalogData data);

    IDocumentGroup GetDocumentCatalogNode(Guid id);
    IDocumentGroup GetDocumentCatalogNode(IDocumentGroupData data);

    IDocument GetDocument(Guid id);
    IDocument GetDocument(IDocumentData data);

    IFile GetFile(Guid id);
    IFile GetFile(IFileData data);

    IDocumentOwner GetDocumentOwner(Guid id);
    IDocumentOwner GetDocumentOwner(IDocumentOwnerData data);
}
