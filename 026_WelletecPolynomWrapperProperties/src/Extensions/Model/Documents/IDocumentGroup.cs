/*
 * Declares a document group that sits under a catalog or under a parent group, holds documents and
 * child groups, and can create both. Each Create method has two overloads, one taking an explicit
 * Guid and one without it. A document's protection is passed as a raw byte.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentGroup: IMultiGroup, IDocumentGroupOwner, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject
{
    new IDocumentGroupData Data { get; }

    IDocumentCatalog ParentCatalog { get; set; }

    IDocumentGroup ParentGroup { get; set; }

    IModelCollection<IDocument> Documents { get; }

    IModelCollection<IDocumentGroup> ChildGroups { get; }

    void Init(string name);

    IDocumentGroup CreateDocumentCatalogNode(Guid id, string name);
    IDocumentGroup CreateDocumentCatalogNode(string name);
    IDocument CreateDocument(Guid id, string name, byte protection);
    IDocument CreateDocument(string name, byte protection);
}
