/*
 * Declares a document: a securable, catalogued object with a serial number, files, a creation
 * date, a designation and an owning group. It links to document owners through IOwnedDocument link
 * objects, which are reached through Ensure, Get and Remove methods keyed by owner, and through
 * LinkDocumentToOwner and UnlinkDocumentFromOwner. Designation, creation date and document type
 * are also exposed as conceptual properties.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;

public interface IDocument : ISecuritableElement, ISerialNumberOwner, IAbleToBeRecent, IFilesOwner, Catalogization.IGroupPropertyOwner, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject
{
    new IDocumentData Data { get; }

    DateTime CreationDate { get; set; }

    string Designation { get; set; }

    IDocumentGroup OwnerGroup { get; set; }

    IModelCollection<IDocumentOwner> DocumentOwners { get; }

    IModelCollection<IElement> Elements { get; }

    IModelCollection<IDocumentOwner> DocumentOwner { get; }

    IModelCollection<IOwnedDocument> OwnerDocumentsData { get; }

    Ownership.OwnerProperties.IConceptualProperty DesignationProperty { get; }

    Ownership.OwnerProperties.IConceptualProperty DateOfCreationProperty { get; }

    Ownership.OwnerProperties.IConceptualProperty DocumentTypeProperty { get; }

    IOwnedDocument EnsureRoleDocumentOwner(IDocumentOwner obj);

    IOwnedDocument GetRoleDocumentOwner(IDocumentOwner obj);

    bool RemoveRoleDocumentOwner(IDocumentOwner obj);

    void LinkDocumentToOwner(IDocumentOwner documentOwner);

    /// <summary>
    /// UnlinkDocumentFromOwner returns a bool while LinkDocumentToOwner returns nothing, so only
    /// unlinking reports its outcome to the caller.
    /// </summary>
    bool UnlinkDocumentFromOwner(IDocumentOwner documentOwner);
}
