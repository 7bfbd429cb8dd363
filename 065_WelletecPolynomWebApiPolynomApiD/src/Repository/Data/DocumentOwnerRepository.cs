/*
 * Links documents to, and unlinks them from, the objects that can own documents in the Polynom API
 * session. Each single operation looks up the owner as IDocumentOwner and the document as
 * IDocument, and throws DataNotFoundException if either is missing. It then calls LinkDocument or
 * UnlinkDocument inside Repository.Transaction. The batch members of IDocumentOwnerDataService run
 * the single operation for each given document in turn. They then report which of those documents
 * the owner lists, read through a new OwnedDocumentRepository built on the same mapper and
 * session.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using APISession = Welletec.Polynom.Api.ISession;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using IWebOwnedDocument = Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners.IOwnedDocument;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Реализация управления объектами, к которым можно привязать документы, с помощью <see cref="IRepository"/>
/// </summary>
public class DocumentOwnerRepository : Repository<IdentifiableObject>, IDocumentOwnerDataService
{
    public ILogger<DocumentOwnerRepository> Logger { get; }

    public DocumentOwnerRepository(
        ILogger<DocumentOwnerRepository> logger,
        IPolynomApiMapper mapper,
        APISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Привязать документ к владельцу документов
    /// </summary>
    /// <param name="documentOwnerObject">Владелец документов</param>
    /// <param name="documentObject">Документ</param>
    public async Task LinkDocumentAsync(
        IdentifiableObject documentOwnerObject,
        IdentifiableObject documentObject,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // The owner is looked up first, so an unknown owner is reported even when the document
            // is missing too.
            var documentOwner =
                Session.Objects.Get<Welletec.Polynom.Api.IDocumentOwner>(
                    CreateIdentifier(documentOwnerObject));
            
            if (documentOwner is null)
            {
                throw DataNotFoundException.DocumentOwner();
            }
            
            var document =
                Session.Objects.Get<Welletec.Polynom.Api.IDocument>(
                    CreateIdentifier(documentObject));
            
            if (document is null)
            {
                throw DataNotFoundException.Document();
            }
            
            // Linking runs only after both lookups have succeeded, with one Repository.Transaction
            // call per document.
            Repository.Transaction(Session, () =>
            {
                documentOwner.LinkDocument(document);
            });
        }, cancellationToken);
    }

    /// <summary>
    /// Отвязать документ от владельца документов
    /// </summary>
    /// <param name="documentOwnerObject">Владелец документов</param>
    /// <param name="documentObject">Документ</param>
    public async Task UnlinkDocumentAsync(IdentifiableObject documentOwnerObject,
        IdentifiableObject documentObject,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // Same lookups and checks as LinkDocumentAsync, in the same order.
            var documentOwner =
                Session.Objects.Get<Welletec.Polynom.Api.IDocumentOwner>(
                    CreateIdentifier(documentOwnerObject));

            if (documentOwner is null)
            {
                throw DataNotFoundException.DocumentOwner();
            }

            var document =
                Session.Objects.Get<Welletec.Polynom.Api.IDocument>(
                    CreateIdentifier(documentObject));

            if (document is null)
            {
                throw DataNotFoundException.Document();
            }

            Repository.Transaction(Session, () =>
            {
                // Unlinking likewise runs in its own Repository.Transaction call once both objects
                // are found.
                documentOwner.UnlinkDocument(document);
            });
        }, cancellationToken);
    }

    #region IDocumentOwnerDataService

    /// <summary>
    /// The web type id is cast by numeric value to the data enum.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
        => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

    public async Task<IEnumerable<IWebOwnedDocument>> LinkDocumentsAsync(IWebIdentifiable documentOwnerObject,
        IEnumerable<IWebIdentifiable> documentObjects, CancellationToken cancellationToken = default)
    {
        // Documents are linked one after another, each in a separate call, and an exception on one
        // ends the loop before the result query. documentObjects is enumerated here and again in
        // the final filter, so it must yield the same items each time.
        foreach (var documentObject in documentObjects)
            await LinkDocumentAsync(ToIdentifier(documentOwnerObject), ToIdentifier(documentObject), cancellationToken);
        return await GetOwnedDocumentsAsync(documentOwnerObject, documentObjects, cancellationToken);
    }

    public async Task<IEnumerable<IWebOwnedDocument>> UnlinkDocumentsAsync(IWebIdentifiable documentOwnerObject,
        IEnumerable<IWebIdentifiable> documentObjects, CancellationToken cancellationToken = default)
    {
        // Same loop as LinkDocumentsAsync. The returned list shows which of the given documents
        // the owner lists after the unlinking.
        foreach (var documentObject in documentObjects)
            await UnlinkDocumentAsync(ToIdentifier(documentOwnerObject), ToIdentifier(documentObject), cancellationToken);
        return await GetOwnedDocumentsAsync(documentOwnerObject, documentObjects, cancellationToken);
    }

    /// <summary>
    /// The owner's documents (its own and those it inherits) among the given ones, as the owned
    /// document service lists them.
    /// </summary>
    private async Task<IEnumerable<IWebOwnedDocument>> GetOwnedDocumentsAsync(IWebIdentifiable documentOwnerObject,
        IEnumerable<IWebIdentifiable> documentObjects, CancellationToken cancellationToken)
    {
        // A separate OwnedDocumentRepository is created for each call, using this repository's
        // Mapper and Session and a null logger.
        IOwnedDocumentDataService ownedDocuments =
            new OwnedDocumentRepository(NullLogger<OwnedDocumentRepository>.Instance, Mapper, Session);
        var request = new Welletec.Polynom.Web.Api.Data.Requests.Base.IdentifierRequest
        {
            ObjectId = documentOwnerObject.ObjectId,
            TypeId = documentOwnerObject.TypeId
        };
        // An Element owner is read with GetByElementAsync, and every other type id is read as an
        // element group.
        var all = documentOwnerObject.TypeId == Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType.Element
            ? await ownedDocuments.GetByElementAsync(request, cancellationToken)
            : await ownedDocuments.GetByElementGroupAsync(request, cancellationToken);
        // Only ObjectId is compared, not the type. Example: documents 5 and 7 are given and the
        // service lists 3, 5 and 7, so the result holds 5 and 7. ToList fixes the result before it
        // is returned.
        return all.Where(owned => documentObjects.Any(d => d.ObjectId == owned.Document.ObjectId)).ToList();
    }

    #endregion
}
