/*
 * Declares a document catalog that owns root document groups and hides the base Data with a
 * document-specific type. It creates child groups either with a given Guid or without one.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocumentCatalog: IMultiCatalog, IDocumentGroupOwner
{
    new IDocumentCatalogData Data { get; }

    IModelCollection<IDocumentGroup> RootGroups { get; }

    IDocumentGroup CreateDocumentCatalogNode(Guid id, string name);
    IDocumentGroup CreateDocumentCatalogNode(string name);
}
