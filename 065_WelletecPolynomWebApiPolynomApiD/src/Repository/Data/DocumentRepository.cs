/*
 * Reads, creates, updates, links and deletes documents in a Polynom API session and returns them
 * as web data objects. Each operation looks the API object up through Session.Objects.Get with an
 * identifier from CreateIdentifier. A lookup that finds nothing either throws a
 * DataNotFoundException or gives back an empty list. Found documents go through the generic Map
 * and then the private Map, which fills icon code, path, applicability and file extensions. The
 * explicit IDocumentDataService members wrap the public methods and turn their results into web
 * models with ToModel. Changes run inside Repository.Transaction, and CreateWithValuesAsync needs
 * PropertyOwnerDataService to be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using ApiObjectApplicability = Welletec.Polynom.Api.Applicability;
using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability;
using IApplicableObject = Welletec.Polynom.Web.Api.Data.Interfaces.Base.IApplicableObject;
using IClassificationObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassificationObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using IDocument = Welletec.Polynom.Api.IDocument;
using IDocumentOwner = Welletec.Polynom.Api.IDocumentOwner;
using IDocumentGroup = Welletec.Polynom.Api.IDocumentGroup;
using IWebDocument = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IDocument;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Document = Welletec.Polynom.Web.Api.Data.Classification.Document;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    using Data = Welletec.Polynom.Web.Api.Data;

    /// <summary>
    /// Besides its own typed methods, the class serves the web interface IDocumentDataService
    /// through explicitly implemented members, so callers holding only that interface see web
    /// models rather than Document objects.
    /// </summary>
    public class DocumentRepository : LocateableObjectRepository<Document>, IDocumentDataService
    {
        /// <summary>
        /// Shared by GetByDocumentGroupAsync and GetByElementGroupAsync, each of which overwrites
        /// it from the current user's options at the start of a call before filtering on it;
        /// GetUsages reads the same option into a local instead.
        /// </summary>
        private bool _viewApplicableOnly;

        public ILogger<DocumentRepository> Logger { get; }

        private readonly object _locker = new object();

        /// <summary>
        /// With this constructor PropertyOwnerDataService stays null, so CreateWithValuesAsync
        /// throws InvalidOperationException unless the property is assigned afterwards.
        /// </summary>
        public DocumentRepository(ILogger<DocumentRepository> logger, IPolynomApiMapper mapper, ISession session) :
            base(mapper, session)
        {
            Logger = logger;
        }

        /// <summary>
        /// With the service that writes the property values of a new document (CreateWithValues).
        /// </summary>
        public DocumentRepository(ILogger<DocumentRepository> logger, IPolynomApiMapper mapper, ISession session,
            IPropertyOwnerDataService propertyOwnerDataService) : this(logger, mapper, session)
        {
            PropertyOwnerDataService = propertyOwnerDataService;
        }

        /// <summary>
        /// The service that writes the property values of a new document (CreateWithValues).
        /// </summary>
        public IPropertyOwnerDataService? PropertyOwnerDataService { get; set; }

        /// <summary>
        /// The path is the mapped chain of the document's owner group, as returned by GetPath on
        /// that group.
        /// </summary>
        public static List<NamedObject> GetPath(IDocument document, IPolynomApiMapper mapper)
            => mapper.Map(document.OwnerGroup.GetPath());

        /// <summary>
        /// Fills the fields the generic mapping leaves out; every read in this class calls it right
        /// after Map&lt;IDocument, Document&gt;, so a new derived field added here reaches each
        /// read path.
        /// </summary>
        private void Map(IDocument source, Document destination)
        {
            destination.IconCode = Mapper.MapIconCode(source);
            destination.Path = GetPath(source, Mapper);
            destination.Applicability = Mapper.MapApplicability(source);
            Mapper.SetFilesExtensions(destination);
        }

        public async Task<Document> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // Guid.Parse throws FormatException for a malformed uid, before the session is
                // asked at all.
                var id = Guid.Parse(uid);
                var document = Session.Objects.Get<IDocument>(id);
                // Unlike the identifier-based lookups, a missing document here throws the plain
                // DataNotFoundException without a specific kind.
                if (document == null) throw new DataNotFoundException();
                var result = Map<IDocument, Document>(document);
                Map(document, result);
                return result;
            }, cancellationToken);

        /// <summary>
        /// The base helper resolves the location and passes the private Map as the extra step that
        /// fills the derived fields.
        /// </summary>
        public override async Task<Document> GetByLocationAsync(string location,
        CancellationToken cancellationToken = default) => await GetLocateableObjectAsync<IDocument>(location, Map,
        cancellationToken);

        public override async Task<Document> GetByIdAsync(IIdentifiableObject identifier,
            CancellationToken cancellationToken = default) => await GetByIdentifierAsync<IDocument>(identifier, Map,
            cancellationToken);

        public async Task<IReadOnlyList<Document>> GetByDocumentGroupAsync(int documentGroupId,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                // Read on every call so the filter follows the current user's setting at that
                // moment.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                var documents = new List<Document>();
                var documentGroup = Session.Objects.Get<IDocumentGroup>(
                    CreateIdentifier(documentGroupId, Data.Base.IdentifiableObjectType.DocumentGroup));

                // A missing group gives an empty list, not an error; GetByElementAsync throws
                // instead for a missing element.
                if (documentGroup == null) return documents;

                foreach (var item in documentGroup.Documents)
                {
                    // With ViewApplicableOnly off, all documents pass; with it on, only Forbidden
                    // ones are dropped, e.g. three documents marked Applicable, Forbidden and
                    // Applicable give two results.
                    if ((!_viewApplicableOnly || item.Applicability != ApiObjectApplicability.Forbidden))
                    {
                        var document = Map<IDocument, Document>(item);
                        Map(item, document);
                        documents.Add(document);
                    }
                }

                return documents;
            }, cancellationToken);


        public async Task<IReadOnlyList<Document>> GetByElementAsync(int elementId,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var documents = new List<Document>();
                var element = Session.Objects.Get<IElement>(
                    CreateIdentifier(elementId, Data.Base.IdentifiableObjectType.Element));

                // A missing element is an error here, while the group lookups return an empty
                // list.
                if (element == null) throw DataNotFoundException.Element();

                // A null or empty Documents collection gives an empty list; this method applies no
                // applicability filter.
                if (element.Documents == null || element.Documents?.Count == 0)
                {
                    return documents;
                }

                foreach (var item in element.Documents)
                {
                    var document = Map<IDocument, Document>(item);
                    Map(item, document);
                    documents.Add(document);
                }

                return documents;
            }, cancellationToken);

        public async Task<IReadOnlyList<Document>> GetByElementGroupAsync(int elementGroupId,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                var documents = new List<Document>();
                var elementGroup = Session.Objects.Get<IGroup>(
                    CreateIdentifier(elementGroupId, Data.Base.IdentifiableObjectType.Group));

                if (elementGroup == null) return documents;

                // AllDocuments holds wrapper entries, so each is unwrapped to its IDocument before
                // it is filtered and mapped.
                foreach (var item in from document in elementGroup.AllDocuments select document.Document)
                {
                    if ((!_viewApplicableOnly || item.Applicability != ApiObjectApplicability.Forbidden))
                    {
                        var document = Map<IDocument, Document>(item);
                        Map(item, document);
                        documents.Add(document);
                    }
                }


                return documents;
            }, cancellationToken);

        /// <summary>
        /// Collects the owners of the document and the groups it sits in, both filtered by the
        /// user's ViewApplicableOnly option, and returns them ordered by TypeId from high to low.
        /// </summary>
        public async Task<IReadOnlyList<ApplicableObject>> GetUsages(int documentId,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var usages = new List<ApplicableObject>();

                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(documentId, Data.Base.IdentifiableObjectType.Document));
                if (document == null) return usages;

                var viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                var owners = new List<Data.Base.ApplicableObject>();
                foreach (var item in document.DocumentOwners)
                {
                    // The owner is skipped only when it matches the aliased web IApplicableObject
                    // with Forbidden applicability; any other owner is kept.
                    if (viewApplicableOnly && item is IApplicableObject { Applicability: Applicability.Forbidden })
                        continue;
                    var docOwner = Map<IDocumentOwner, Data.Base.ApplicableObject>(item);
                    // Elements take their Name and groups their GetName(); any other owner keeps
                    // the name the mapper gave it.
                    docOwner.Name = item switch
                    {
                        IElement element => element.Name,
                        IGroup group => group.GetName(),
                        _ => docOwner.Name
                    };
                    docOwner.Applicability = Mapper.MapApplicability(item);
                    owners.Add(docOwner);
                }

                var parentGroups = new List<Data.Base.ApplicableObject>();
                // A null ParentGroups is treated as having no groups.
                foreach (var item in document.ParentGroups ?? Enumerable.Empty<IBaseGroup>())
                {
                    // The document's own owner base group is left out of the usages.
                    if (item == document.OwnerBaseGroup) continue;
                    if (viewApplicableOnly && item is IApplicableObject { Applicability: Applicability.Forbidden })
                        continue;
                    var parentGroup = Map<IBaseGroup, Data.Base.ApplicableObject>(item);
                    parentGroup.Applicability = Mapper.MapApplicability(item);
                    parentGroups.Add(parentGroup);
                }

                // Owners are added before parent groups, but the sort below decides the final
                // order.
                if (owners.Count > 0) usages.AddRange(owners);
                if (parentGroups.Count > 0) usages.AddRange(parentGroups);

                // Sorts descending by TypeId, e.g. TypeIds 3, 7, 3 become 7, 3, 3; List.Sort is
                // not stable, so items with the same TypeId can come out in any order.
                usages.Sort((x, y) =>
                    x.TypeId > y.TypeId
                        ? -1
                        : x.TypeId == y.TypeId
                            ? 0
                            : 1);

                return usages;
            }, cancellationToken);


        /// <summary>
        /// The whole create, including the read-back, runs inside one Repository.Transaction.
        /// </summary>
        public async Task<Document> CreateAsync(int groupId, string name, CancellationToken cancellationToken = default)
            => await Repository.Transaction(Session, async delegate ()
            {
                var group = Session.Objects.Get<IDocumentGroup>(
                    CreateIdentifier(groupId, Data.Base.IdentifiableObjectType.DocumentGroup));
                // A missing group throws before anything is created.
                if (group == null) throw DataNotFoundException.DocumentGroup();

                var created = group.CreateDocument(name);
                // The new document is read back by its id through the same path as GetByIdAsync,
                // so the returned object carries path, icon and applicability.
                return await GetByIdentifierAsync<IDocument>(
                    IdentifiableObject.Create(created.ObjectId, Data.Base.IdentifiableObjectType.Document),
                    Map, cancellationToken);
            });

        /// <summary>
        /// Opens no transaction itself; DeleteAsync and DeleteManyAsync wrap it in one.
        /// </summary>
        private void Delete(int documentId)
        {
            var documentToDelete = Session.Objects.Get<IDocument>(CreateIdentifier(documentId,
                Data.Base.IdentifiableObjectType.Document));
            if (documentToDelete == null) throw DataNotFoundException.Document();
            // Delete is only reached after the lookup has found the document.
            documentToDelete.Delete();
        }

        /// <summary>
        /// Runs the lookup and delete on a thread-pool thread inside a transaction; the token only
        /// guards the start of that task.
        /// </summary>
        public async Task DeleteAsync(int documentId, CancellationToken cancellationToken)
            => await Task.Run(() => Repository.Transaction(Session, () => Delete(documentId)), cancellationToken);

        public async Task DeleteManyAsync(List<int> documentIds, CancellationToken cancellationToken)
            => await Task.Run(() =>
            {
                // All ids are deleted in one transaction; a missing id throws
                // DataNotFoundException inside it and stops the loop at that id.
                Repository.Transaction(Session, () =>
                {
                    foreach (var documentId in documentIds)
                    {
                        Delete(documentId);
                    }
                });
            }, cancellationToken);
    
        #region IDocumentDataService

        /// <summary>
        /// Turns the repository's Document into the web classification model.
        /// </summary>
        private IWebDocument ToModel(Document document) => Map<Document, Data.Models.Classification.Document>(document);

        /// <summary>
        /// The web TypeId is cast straight to the data-layer enum, so both enums must keep matching
        /// numeric values.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        async Task<IWebDocument> ILocateableDataService<IWebDocument>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        /// <summary>
        /// Looks the id up as any locateable API object, not only as a document, and throws the
        /// generic ApiObject not-found error when nothing matches.
        /// </summary>
        Task<string> ILocateableDataService<IWebDocument>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run(() => (Session.Objects.Get<Welletec.Polynom.Api.ILocateableApiObject>(
                CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
            ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

        async Task<IWebDocument> IBaseDataService<IWebDocument>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

        /// <summary>
        /// The template of a new document in the group: the properties its concepts give, with their
        /// default values.
        /// </summary>
        Task<IPropertyOwnerResponse> IDocumentDataService.GetTemplateAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // The group is looked up with the TypeId the request carries.
                var group = Session.Objects.Get<IDocumentGroup>(
                    CreateIdentifier(request.ObjectId, (int)request.TypeId));
                if (group == null) throw DataNotFoundException.DocumentGroup();
                // The group's concepts are mapped to a property container, which is then mapped to
                // the response type.
                return (IPropertyOwnerResponse)Map<Web.Api.Data.PropertyContainer.PropertyOwnerContainer,
                    Web.Api.Data.Responses.PropertyOwnerResponse>(Mapper.Map(group.Concepts));
            }, cancellationToken);

        async Task<IWebDocument> IDocumentDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        Task<ISerialNumbersResponse> IDocumentDataService.GetSerialNumbers(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run<ISerialNumbersResponse>(() =>
            {
                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId));
                // A missing document throws instead of returning empty serial numbers.
                if (document == null) throw DataNotFoundException.Document();
                return SerialNumbersResponse.From(document.SerialNumbers);
            }, cancellationToken);

        Task IDocumentDataService.UpdateSerialNumbers(IUpdateSerialNumbersRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // The null-forgiving operators mean a request without Identifier or SerialNumbers
                // fails with NullReferenceException, not a not-found error.
                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(request.Identifier!.ObjectId, (int)request.Identifier.TypeId));
                if (document == null) throw DataNotFoundException.Document();
                var numbers = request.SerialNumbers!;
                // Only the write runs in the transaction; all four numbers are set in one
                // DirectSetSerialNumbers call.
                Repository.Transaction(Session, () => document.DirectSetSerialNumbers(numbers.VaultNumber,
                    numbers.ReferenceNumber, numbers.CatalogNumber, numbers.GroupNumber));
            }, cancellationToken);

        /// <summary>
        /// Reuses the applicability filtering of GetByDocumentGroupAsync and converts each result
        /// with ToModel.
        /// </summary>
        async Task<List<IWebDocument>> IDocumentDataService.GetByDocumentGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByDocumentGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebDocument>> IDocumentDataService.GetByElementGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByElementGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebDocument>> IDocumentDataService.GetByElementAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByElementAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// Each usage is mapped from ApplicableObject to the web ClassificationObject, keeping the
        /// TypeId order set by GetUsages.
        /// </summary>
        async Task<List<IClassificationObject>> IDocumentDataService.GetUsagesAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetUsages(request.ObjectId, cancellationToken))
                .Select(IClassificationObject (usage) => Map<ApplicableObject, Data.Models.Classification.ClassificationObject>(usage))
                .ToList();

        async Task<IWebDocument> IDocumentDataService.CreateAsync(ICreateDocumentRequest request,
            CancellationToken cancellationToken)
            => ToModel(await CreateAsync(request.ParentGroup.ObjectId, request.Name, cancellationToken));

        /// <summary>
        /// Creates the document in the group, then writes the request's values through the property owner
        /// data service; when they are refused the new document is deleted again.
        /// </summary>
        async Task<IWebDocument> IDocumentDataService.CreateWithValuesAsync(ICreateDocumentWithValuesRequest request,
            CancellationToken cancellationToken)
        {
            // Fails before anything is created when no property owner service is present.
            var propertyOwnerDataService = PropertyOwnerDataService
                ?? throw new InvalidOperationException("No property owner data service");
            // The new document's name is derived from the request's properties and values by
            // CreateWithValues.NameValue.
            var created = await CreateAsync(request.DocumentGroup.ObjectId,
                CreateWithValues.NameValue(Session, request.Properties, request.Values), cancellationToken);
            try
            {
                // The document is created in its own earlier transaction, so a failure here needs
                // the compensating delete below.
                await propertyOwnerDataService.SetPropertyValuesAsync(CreateWithValues.Request(created.ObjectId,
                    Data.Interfaces.Enums.IdentifiableObjectType.Document, request.Properties, request.AddedOwnConcepts,
                    request.Values), cancellationToken);
            }
            catch
            {
                // CancellationToken.None lets the cleanup run even when the failure came from the
                // caller's token.
                await DeleteAsync(created.ObjectId, CancellationToken.None);
                // A bare throw passes on the original exception from the value write.
                throw;
            }

            // Read back after the values are written, so the returned model reflects the stored
            // document.
            return ToModel(await GetByIdAsync(created, cancellationToken));
        }

        /// <summary>
        /// Only the name can be changed; the document is mapped and returned even when nothing
        /// changed.
        /// </summary>
        Task<IWebDocument> IDocumentDataService.UpdateAsync(IUpdateDocumentRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(request.ObjectId, (int)request.TypeId));
                if (document == null) throw DataNotFoundException.Document();

                Repository.Transaction(Session, () =>
                {
                    // An unset or empty name leaves the current name, so this call cannot clear a
                    // name.
                    if (request.Name.HasValue && !string.IsNullOrEmpty(request.Name.Value))
                        document.Name = request.Name.Value;
                });

                var result = Map<IDocument, Document>(document);
                Map(document, result);
                return ToModel(result);
            }, cancellationToken);

        Task<List<IClassificationObject>> IDocumentDataService.LinkDocumentOwnersAsync(
            ILinkDocumentOwnersRequest request, CancellationToken cancellationToken)
            => ChangeDocumentOwnersAsync(request.Document, request.DocumentOwners, true, cancellationToken);

        Task<List<IClassificationObject>> IDocumentDataService.UnlinkDocumentOwnersAsync(
            IUnlinkDocumentOwnersRequest request, CancellationToken cancellationToken)
            => ChangeDocumentOwnersAsync(request.Document, request.DocumentOwners, false, cancellationToken);

        /// <summary>
        /// Links (or unlinks) the document to each owner in one transaction and gives back the owners.
        /// </summary>
        private Task<List<IClassificationObject>> ChangeDocumentOwnersAsync(IWebIdentifiable documentId,
            List<IWebIdentifiable> ownerIds, bool link, CancellationToken cancellationToken)
            => Run(() =>
            {
                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(documentId.ObjectId, (int)documentId.TypeId));
                if (document == null) throw DataNotFoundException.Document();

                // All owners are resolved before the transaction opens, so one unknown owner
                // throws before any link is changed.
                var owners = ownerIds.Select(ownerId => Session.Objects.Get<IDocumentOwner>(
                        CreateIdentifier(ownerId.ObjectId, (int)ownerId.TypeId)) ?? throw DataNotFoundException.ApiObject())
                    .ToList();
                // Links or unlinks every owner in a single transaction.
                Repository.Transaction(Session, () =>
                {
                    foreach (var owner in owners)
                    {
                        if (link) document.LinkDocumentOwner(owner);
                        else document.UnlinkDocumentOwner(owner);
                    }
                });

                // Each owner is re-mapped after the change, with its own name and current
                // applicability.
                return owners.Select(IClassificationObject (owner) =>
                {
                    var updated = Map<IDocumentOwner, Data.Base.ApplicableObject>(owner);
                    updated.Name = owner.GetName();
                    updated.Applicability = Mapper.MapApplicability(owner);
                    return Map<Data.Base.ApplicableObject, Data.Models.Classification.ClassificationObject>(updated);
                }).ToList();
            }, cancellationToken);

        /// <summary>
        /// Only the ObjectId of the request is used; DeleteAsync always looks the id up as a
        /// Document.
        /// </summary>
        Task IDocumentDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ObjectId, cancellationToken);

        /// <summary>
        /// Runs the ids through DeleteManyAsync and reports the same identifiers back.
        /// </summary>
        async Task<IDeleteManyResponse> IDocumentDataService.DeleteManyAsync(IDeleteManyRequest request,
            CancellationToken cancellationToken)
        {
            await DeleteManyAsync(request.Identifiers.Select(id => id.ObjectId).ToList(), cancellationToken);
            // Reached only when DeleteManyAsync did not throw, so every requested identifier is
            // reported as deleted.
            return new DeleteManyResponse { Deleted = request.Identifiers };
        }

        #endregion
    }
}
