/*
 * Lists the documents attached to an element group or an element, converting session objects into
 * OwnedDocument entities and then into web models. Each list method looks up its owner and throws
 * a not-found error if the owner is absent. Both list methods read the current user's
 * ViewApplicableOnly option once and skip Forbidden documents when it is set. Each remaining
 * document passes through the generic mapper, then through the private Map that fills in icon,
 * applicability, path, file extensions and owner. Finally IsInherited is set by comparing the
 * owner with the requested object.
 */
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using IOwnedDocument = Welletec.Polynom.Api.IOwnedDocument;
using IWebOwnedDocument = Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners.IOwnedDocument;
using OwnedDocument = Welletec.Polynom.Web.Api.Data.Classification.OwnedDocument;
using Applicability = Welletec.Polynom.Api.Applicability;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class OwnedDocumentRepository(ILogger<OwnedDocumentRepository> logger, IPolynomApiMapper mapper, ISession session) :
    BaseRepository<OwnedDocument>(mapper, session), IOwnedDocumentDataService
{
    public ILogger<OwnedDocumentRepository> Logger { get; } = logger;

    /// <summary>
    /// Groups and elements are the only owner kinds accepted, each mapped to NamedObject. Any other
    /// owner type throws BadRequestException, which also aborts the whole list being built.
    /// </summary>
    private NamedObject MapDocumentOwner(IDocumentOwner documentOwner)
    {
        return documentOwner switch
        {
            IGroup group => Mapper.Map<IGroup, NamedObject>(group),
            IElement element => Mapper.Map<IElement, NamedObject>(element),
            _ => throw new BadRequestException(ErrorStrings.IncorrectDocumentOwnerType),
        };
    }

    /// <summary>
    /// Completes an entity that the generic mapping has already produced, setting the document's
    /// icon code, applicability, path, file extensions and owner. The entity must already carry a
    /// non-null Document, because that object is written to directly.
    /// </summary>
    private void Map(IOwnedDocument apiOwnedDocument, OwnedDocument ownedDocument)
    {
        var apiDocument = apiOwnedDocument.Document;
        ownedDocument.Document.IconCode = Mapper.MapIconCode(apiDocument);
        ownedDocument.Document.Applicability = Mapper.MapApplicability(apiDocument);
        // The path is built from the document's own OwnerGroup rather than from
        // apiOwnedDocument.DocumentOwner.
        ownedDocument.Document.Path = Mapper.Map(apiDocument.OwnerGroup.GetPath());
        Mapper.SetFilesExtensions(ownedDocument.Document);
        ownedDocument.DocumentOwner = MapDocumentOwner(apiOwnedDocument.DocumentOwner);
    }

    public override async Task<OwnedDocument> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        var result = await GetByIdentifierAsync<IDocument>(identifier, (source, destination) =>
        {
            return;
        }, cancellationToken);
        return result;
    }

    public async Task<IReadOnlyList<OwnedDocument>> GetByElementGroupAsync(int groupId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var result = new List<OwnedDocument>();
            // The group is looked up with a Group-typed identifier. A null result means there is
            // no such group and becomes DataNotFoundException.ElementGroup.
            var elementGroup = Session.Objects.Get<IGroup>(CreateIdentifier(groupId, IdentifiableObjectType.Group));
            if (elementGroup is null)
            {
                throw DataNotFoundException.ElementGroup();
            }

            // A null or empty document collection returns an empty list rather than an error.
            if (elementGroup.AllDocuments is null || elementGroup.AllDocuments.Count == 0)
            {
                return result;
            }

            // The current user's option decides whether documents with Applicability.Forbidden are
            // skipped.
            var viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
            foreach (var groupOwnedDocument in elementGroup.AllDocuments)
            {
                if (viewApplicableOnly && groupOwnedDocument.Document.Applicability == Applicability.Forbidden)
                {
                    continue;
                }

                var documentEntity = Map<IOwnedDocument, OwnedDocument>(groupOwnedDocument);
                Map(groupOwnedDocument, documentEntity);
                // Inherited means the owner is anything other than this very group. With groupId
                // 5, an owner group 3 gives true, and an owner element 5 also gives true because
                // its type differs; only group 5 gives false.
                documentEntity.IsInherited = documentEntity.DocumentOwner.ObjectId != groupId || documentEntity.DocumentOwner.TypeId != IdentifiableObjectType.Group;
                result.Add(documentEntity);
            }
            return result;
        }, cancellationToken);
    }

    public async Task<IReadOnlyList<OwnedDocument>> GetByElementAsync(int elementId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Follows the same flow as GetByElementGroupAsync but looks up an element, throwing
            // DataNotFoundException.Element when it is absent.
            var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));
            if (element is null)
            {
                throw DataNotFoundException.Element();
            }

            if (element.AllDocuments is null || element.AllDocuments.Count == 0)
            {
                return new List<OwnedDocument>();
            }

            // Read once before the loop. When true, documents whose Applicability is Forbidden are
            // left out of the result.
            var viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
            var result = new List<OwnedDocument>();
            foreach (var groupOwnedDocument in element.AllDocuments)
            {
                if (viewApplicableOnly && groupOwnedDocument.Document.Applicability == Applicability.Forbidden)
                {
                    continue;
                }

                var documentEntity = Map<IOwnedDocument, OwnedDocument>(groupOwnedDocument);
                Map(groupOwnedDocument, documentEntity);
                // Only an owner that is this element itself counts as not inherited. A group
                // owner, or an element owner with a different id, is flagged as inherited.
                documentEntity.IsInherited = documentEntity.DocumentOwner.ObjectId != elementId || documentEntity.DocumentOwner.TypeId != IdentifiableObjectType.Element;
                result.Add(documentEntity);
            }
            return result;
        }, cancellationToken);
    }

    #region IOwnedDocumentDataService

    /// <summary>
    /// Converts a repository entity into the web OwnedDocument model for the interface members
    /// below.
    /// </summary>
    private IWebOwnedDocument ToModel(OwnedDocument ownedDocument)
        => Map<OwnedDocument, Web.Api.Data.Models.DocumentOwners.OwnedDocument>(ownedDocument);

    /// <summary>
    /// Uses only ObjectId from the request and returns a new List of web models, already filtered
    /// and flagged for inheritance.
    /// </summary>
    async Task<List<IWebOwnedDocument>> IOwnedDocumentDataService.GetByElementGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => (await GetByElementGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

    /// <summary>
    /// Mirrors the group variant: takes the element id from the request and converts each document
    /// through ToModel.
    /// </summary>
    async Task<List<IWebOwnedDocument>> IOwnedDocumentDataService.GetByElementAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => (await GetByElementAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

    #endregion
}
