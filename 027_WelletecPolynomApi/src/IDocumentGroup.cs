/*
 * Declares a group of documents in a catalog tree. It holds documents, nests child groups through
 * its document group owner role, and can be copied or moved under another owner. Its create
 * methods take an optional id and a storage type, so a caller can fix an object's identity or
 * leave that to the implementation. Documents are added and removed one at a time, and
 * CanAddDocument can be checked before AddDocument.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IDocumentGroup : IMultiGroup, IAbleToHaveClassId, IAbleToHaveIcon, IDocumentGroupOwner, IPropertyOwnerScope, IStructureItem
{
    IApiReadOnlyCollection<IDocument> Documents { get; }
    IMultiCatalogedItem AddDocument(IDocument document);
    /// <summary>
    /// This overload lets the caller choose the id of the returned cataloged item instead of
    /// leaving it to the implementation.
    /// </summary>
    IMultiCatalogedItem AddDocument(IDocument document, Guid multiCatalogedItemId);
    bool CanAddDocument(IDocument document);
    bool RemoveDocument(IDocument document);
    IDocumentGroup CopyTo(IDocumentGroupOwner groupOwner, string nameOfTheCopy, ClassificationCopyingOptions options = ClassificationCopyingOptions.None);
    /// <summary>
    /// MoveTo returns nothing, so CanMoveTo is the only way in this contract to test a target
    /// beforehand.
    /// </summary>
    bool CanMoveTo(IDocumentGroupOwner groupOwner);
    void MoveTo(IDocumentGroupOwner groupOwner);
    IReadOnlyList<IStatisticItem> Statistic { get; }
    IDocumentGroup ParentGroup { get; }
    IDocumentCatalog ParentCatalog { get; }
    IDocument CreateDocument(string name, string? description = null, string? designation = null, DateTime? creationDate = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent, Protection protection = Protection.None);
    IDocumentGroup CreateDocumentGroup(string name, bool? isEntry = null, int? iconCode = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
}
