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
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using ApiObjectApplicability = Welletec.Polynom.Api.Applicability;
using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability;
using IApplicableObject = Welletec.Polynom.Web.Api.Data.Interfaces.Base.IApplicableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Repository for documents in the classification API session. Each read maps the API object to
    /// a Document, then fills icon, owner-group path, applicability and file extensions.
    /// </summary>
    public class DocumentRepository : LocateableObjectRepository<Document>, IDocumentRepository
    {
        /// <summary>
        /// Shared instance field written by two list queries. It is set again at the start of each
        /// call that reads it, so each call filters on the current user's option at that moment.
        /// </summary>
        private bool _viewApplicableOnly;

        public ILogger<DocumentRepository> Logger { get; }

        private readonly object _locker = new object();

        public DocumentRepository(ILogger<DocumentRepository> logger, IPolynomApiMapper mapper, ISession session) :
            base(mapper, session)
        {
            Logger = logger;
        }

        /// <summary>
        /// Path comes from the document's owner group, so a document with a null OwnerGroup fails
        /// here.
        /// </summary>
        public static List<NamedObject> GetPath(IDocument document, IPolynomApiMapper mapper)
            => mapper.Map(document.OwnerGroup.GetPath());

        /// <summary>
        /// Fills the fields the generic mapper leaves empty. Call it after Map&lt;IDocument,
        /// Document&gt;, on the same source object.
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
                // Guid.Parse throws FormatException on a malformed uid and ArgumentNullException
                // on null, before any lookup.
                var id = Guid.Parse(uid);
                var document = Session.Objects.Get<IDocument>(id);
                if (document == null) throw new DataNotFoundException();
                var result = Map<IDocument, Document>(document);
                Map(document, result);
                return result;
            }, cancellationToken);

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
                // Reads the user's "show applicable items only" option, which decides whether
                // NotApplicable documents are skipped below.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                var documents = new List<Document>();
                var documentGroup = Session.Objects.Get<IDocumentGroup>(
                    CreateIdentifier(documentGroupId, Data.Base.IdentifiableObjectType.DocumentGroup));

                // A missing group yields an empty list, not DataNotFoundException, unlike
                // GetByElementAsync.
                if (documentGroup == null) return documents;

                foreach (var item in documentGroup.Documents)
                {
                    // With the option off every document is kept. With it on only NotApplicable
                    // ones are dropped, so documents with any other applicability value still
                    // appear.
                    if ((!_viewApplicableOnly || item.Applicability != ApiObjectApplicability.NotApplicable))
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

                // A missing element throws, but an element with no documents returns an empty
                // list.
                if (element == null) throw DataNotFoundException.Element();

                // The null check comes first, so Count is only read on a non-null collection.
                if (element.Documents == null || element.Documents?.Count == 0)
                {
                    return documents;
                }

                // No applicability filter here, so this list ignores the user's option.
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
                    CreateIdentifier(elementGroupId, Data.Base.IdentifiableObjectType.ElementGroup));

                if (elementGroup == null) return documents;

                // AllDocuments holds wrappers. Each wrapper's Document is unwrapped before
                // filtering and mapping.
                foreach (var item in from document in elementGroup.AllDocuments select document.Document)
                {
                    if ((!_viewApplicableOnly || item.Applicability != ApiObjectApplicability.NotApplicable))
                    {
                        var document = Map<IDocument, Document>(item);
                        Map(item, document);
                        documents.Add(document);
                    }
                }


                return documents;
            }, cancellationToken);

        /// <summary>
        /// Collects every object that uses the document: its owners first, then its parent groups,
        /// sorted by TypeId. A missing document gives an empty list.
        /// </summary>
        public async Task<IReadOnlyList<ApplicableObject>> GetUsages(int documentId,
            CancellationToken cancellationToken = default)
            => await Run(() =>
            {
                var usages = new List<ApplicableObject>();

                var document = Session.Objects.Get<IDocument>(
                    CreateIdentifier(documentId, Data.Base.IdentifiableObjectType.Document));
                if (document == null) return usages;

                // Local copy of the option, so this method does not touch the shared field.
                var viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                var owners = new List<Data.Base.ApplicableObject>();
                foreach (var item in document.DocumentOwners)
                {
                    // Only items that implement IApplicableObject can be filtered out. Other
                    // owners are always kept.
                    if (viewApplicableOnly && item is IApplicableObject { Applicability: Applicability.NotApplicable })
                        continue;
                    var docOwner = Map<IDocumentOwner, Data.Base.ApplicableObject>(item);
                    // Elements and groups take their own Name. Any other owner keeps the name
                    // produced by the mapper.
                    docOwner.Name = item switch
                    {
                        IElement element => element.Name,
                        IGroup group => group.Name,
                        _ => docOwner.Name
                    };
                    docOwner.Applicability = Mapper.MapApplicability(item);
                    owners.Add(docOwner);
                }

                var parentGroups = new List<Data.Base.ApplicableObject>();
                foreach (var item in document.ParentGroups)
                {
                    // The document's own base group is left out, so it is not reported as a usage.
                    if (item == document.OwnerBaseGroup) continue;
                    if (viewApplicableOnly && item is IApplicableObject { Applicability: Applicability.NotApplicable })
                        continue;
                    var parentGroup = Map<IBaseGroup, Data.Base.ApplicableObject>(item);
                    parentGroup.Applicability = Mapper.MapApplicability(item);
                    parentGroups.Add(parentGroup);
                }

                if (owners.Count > 0) usages.AddRange(owners);
                if (parentGroups.Count > 0) usages.AddRange(parentGroups);

                // Sorts by TypeId in descending order. Entries with equal TypeId compare as 0, and
                // List.Sort is not stable, so their relative order is not guaranteed.
                usages.Sort((x, y) =>
                    x.TypeId > y.TypeId
                        ? -1
                        : x.TypeId == y.TypeId
                            ? 0
                            : 1);

                return usages;
            }, cancellationToken);


        public async Task<Document> CreateAsync(int groupId, string name, CancellationToken cancellationToken = default)
            => await Repository.Transaction(Session, async delegate ()
            {
                var group = Session.Objects.Get<IDocumentGroup>(
                    CreateIdentifier(groupId, Data.Base.IdentifiableObjectType.DocumentGroup));
                if (group == null) throw DataNotFoundException.DocumentGroup();

                var created = group.CreateDocument(name);
                return await GetByIdentifierAsync<IDocument>(
                    IdentifiableObject.Create(created.ObjectId, Data.Base.IdentifiableObjectType.Document),
                    Map, cancellationToken);
            });

        /// <summary>
        /// Throws if the id is unknown. Inside a transaction that throw aborts the whole batch.
        /// </summary>
        private void Delete(int documentId)
        {
            var documentToDelete = Session.Objects.Get<IDocument>(CreateIdentifier(documentId,
                Data.Base.IdentifiableObjectType.Document));
            if (documentToDelete == null) throw DataNotFoundException.Document();
            documentToDelete.Delete();
        }

        public async Task DeleteAsync(int documentId, CancellationToken cancellationToken)
            => await Task.Run(() => Repository.Transaction(Session, () => Delete(documentId)), cancellationToken);

        /// <summary>
        /// All ids are deleted in one transaction. The first missing id stops the loop, and ids
        /// already deleted are subject to the transaction's rollback. An empty list deletes
        /// nothing.
        /// </summary>
        public async Task DeleteManyAsync(List<int> documentIds, CancellationToken cancellationToken)
            => await Task.Run(() =>
            {
                Repository.Transaction(Session, () =>
                {
                    foreach (var documentId in documentIds)
                    {
                        Delete(documentId);
                    }
                });
            }, cancellationToken);
    }
}
