/*
 * A catalog node that groups documents: it wraps stored group data and exposes its documents and
 * child groups as collection members built on demand. It creates documents and child nodes through
 * the documents package registry, and it answers scope questions about documents, their files and
 * their table property rows. Scope enumeration yields this group's own live, shown documents,
 * files and rows first, then recurses into child groups, and a shared hash set stops a scope item
 * from being yielded twice. Counts and owner identifiers come from query-system queries and are
 * memoized in caches the caller passes in, keyed by this group's Identifier.
 */
using Welletec.Polynom.Common.Extensions;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Cache;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity.Search;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Statistic;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    public class DocumentGroup : MultiGroup, IDocumentGroup, ILocateableApiObject
    {
        public static string LocationClassId
        {
            get { return "DocumentGroupData"; }
        }

        /// <summary>
        /// The runtime class of the stored data that a document group wraps, as opposed to
        /// RealizersRunTimeClass, which describes the elements.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass
        {
            get
            {
                return DocumentGroupData.RunTimeClass();
            }
        }

        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// These three weak references are handed by ref to the members factory's Ensure calls in
        /// Documents, ChildGroups and DocumentGroups, and this file reads them nowhere else.
        /// </summary>
        private System.WeakReference<IStoredCollectionMember<IDocumentGroup>> _childGroupsMember;
        private System.WeakReference<IStoredCollectionMember<IDocumentGroup>> _documentGroupsMember;
        private System.WeakReference<ICalculatedCollectionMember<IDocument>> _documentsCalculator;

        public DocumentGroup(IDocumentGroupData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
            // The behavior receives this before the constructor finishes, so it can only use
            // members that the base constructor and the _registry assignment above have already
            // set up.
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
        }

        private IObjectIdGenerator ObjectIdGenerator => _registry.CommonModelRegistry.ObjectIdGenerator;

        /// <summary>
        /// One overload takes a caller-chosen id and the other leaves the id to the registry; both
        /// make this group the new document's parent.
        /// </summary>
        public IDocument CreateDocument(System.Guid id, string name, byte protection) =>
            _registry.DocumentsPackageRegistry.CreateDocument(id, this, name, protection);
        public IDocument CreateDocument(string name, byte protection) =>
            _registry.DocumentsPackageRegistry.CreateDocument(this, name, protection);

        public new IDocumentGroupData Data => (IDocumentGroupData)base.Data;

        /// <summary>
        /// The elements of this group are documents, so realizers use the document data class
        /// rather than the group data class.
        /// </summary>
        public override IRunTimeClass RealizersRunTimeClass => DocumentData.RunTimeClass();

        /// <summary>
        /// Only object statistics are gathered, with no delete-statistic options, and the list is
        /// rebuilt on every read.
        /// </summary>
        public override IReadOnlyList<IStatisticItem> Statistic => this.GetStatistic(Common.Extensions.Statistic.StatisticOptions.Objects, DocumentGroupDeleteStatisticOptions.None, ObjectIdGenerator, _registry.CommonModelRegistry).Items;

        /// <summary>
        /// The appointed concept and formula notifications below are deliberate no-ops for document
        /// groups.
        /// </summary>
        public override void OnAppointedConceptChangedRecursive()
        {
        }

        public override void OnAppointedConceptChanged()
        {
        }

        public override void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
        }

        /// <summary>
        /// The list holds documents, then every file of every document, then the table property
        /// rows of both sets, in that order. Each document is cast to IFilesOwner, so a document
        /// that does not implement it throws InvalidCastException.
        /// </summary>
        public override IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
        {
            List<IPropertyOwner> result = new List<IPropertyOwner>();
            result.AddRange(Documents);
            result.AddRange(Documents.SelectMany(document => ((IFilesOwner)document).Files));
            result.AddRange(PropertyValueOwnersScopeBehavior.GetTablePropertyRowsForPropertyOwners(GetScopeMembersPropertyOwnersThatAbleToHaveTablePropertyRows()));
            return result;
        }
        public override void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
        }

        /// <summary>
        /// A group property owner here is always a document, so these overloads make the same
        /// registry calls as CreateDocument.
        /// </summary>
        public override IGroupPropertyOwner CreateGroupPropertyOwner(System.Guid id, string name, byte protection) =>
            _registry.DocumentsPackageRegistry.CreateDocument(id, this, name, protection);
        public override IGroupPropertyOwner CreateGroupPropertyOwner(string name, byte protection) =>
            _registry.DocumentsPackageRegistry.CreateDocument(this, name, protection);

        public new IDocumentCatalog ParentCatalog
        {
            // The cast throws if the base holds a catalog that is not an IDocumentCatalog, so only
            // document catalogs should be assigned.
            get { return (IDocumentCatalog)base.ParentCatalog; }
            set { base.ParentCatalog = value; }
        }

        public new IDocumentGroup ParentGroup
        {
            get { return (IDocumentGroup)BaseParentGroup; }
            set { BaseParentGroup = value;  }
        }

        /// <summary>
        /// The calculated member derives its items from AllFilteredElements and subscribes to that
        /// same publisher, so changes to the filtered elements drive recalculation.
        /// </summary>
        public IModelCollection<IDocument> Documents =>
             _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _documentsCalculator, this, DeriveDocuments, SubscribeDocuments, nameof(Documents)).Collection;

        /// <summary>
        /// ChildGroups and DocumentGroups both wrap Data.ChildNodes, but each keeps its own weak
        /// member field.
        /// </summary>
        public IModelCollection<IDocumentGroup> ChildGroups => MembersFactory.EnsureStoredCollectionMember(ref _childGroupsMember, Data.ChildNodes, this, nameof(ChildGroups)).Collection;

        public IDocumentGroup CreateDocumentCatalogNode(System.Guid id, string name) => _registry.DocumentsPackageRegistry.CreateDocumentCatalogNode(id, this, name);
        public IDocumentGroup CreateDocumentCatalogNode(string name) => _registry.DocumentsPackageRegistry.CreateDocumentCatalogNode(this, name);

        /// <summary>
        /// This throws NullReferenceException when the group has no parent catalog.
        /// </summary>
        public override IReference DerivedReference => ParentCatalog.Reference;

        IOwnerScopeData IOwnerScope.Data => Data;

        public override IBaseGroup CreateNode(string name) => _registry.DocumentsPackageRegistry.CreateDocumentCatalogNode(this, name);
        /// <summary>
        /// Example: if the cache has no entry and two queries count 3 and 4 owners, 7 is stored
        /// under Identifier for TPropertyOwner, and a later call with the same cache returns 7
        /// without querying.
        /// </summary>
        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var key = Identifier;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(key, out var count))
                return count;

            var queries = _registry.QueriesSystem.RequestDocumentGroupAsScopeQueriesWhereDocumentGroupIsIn<TPropertyOwner>([this]);
            count = queries.Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(key, count);
            return count;
        }

        public override IList<IContract> GetScopeContracts()
        {
            return _registry.QueriesSystem.RequestDocumentGroupScopeContracts(this);
        }
        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. When T is an interface,
        /// the document, file and table-row sections all run in that order, and they share
        /// outScopeItems.
        /// </summary>
        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var ownerType = new PropertyOwnerType(typeof(T));

            HashSet<IPropertyOwnerScopeItem> outScopeItems = [];

            // Only child groups that are alive and pass the main objects filter are recursed into.
            var childNodes = ChildNodes.Where(t => t.IsAlive).Where(t => _registry.MainObjectsFilter.ShouldBeShown(t)).OfType<IDocumentGroup>().ToList();

            if (ownerType.IsInterface || ownerType.IsDocument)
            {
                // The Where calls HashSet.Add, which keeps only items not yet seen. ToList forces
                // those Add calls now, before the batch is yielded.
                var documents = GetChildDocumentsForGetScopeItems()
                    .Select(t => new PropertyOwnerScopeItem(t, ObjectIdGenerator)).Where(t => outScopeItems.Add(t)).ToList<IPropertyOwnerScopeItem>();
                if (documents.Count > 0)
                    yield return documents;

                foreach (var item in GetScopeItemsForChildNodes<IDocument>(childNodes, outScopeItems))
                    yield return item;
            }

            if (ownerType.IsInterface || ownerType.IsFile)
            {
                // Each document's files come back as a separate batch, and a document whose files
                // are all new or already seen adds an empty batch that is skipped.
                foreach (var files in GetChildFilesForGetScopeItems(GetChildDocumentsForGetScopeItems()))
                {
                    var fileScopeItems = files
                        .Select(t => new PropertyOwnerScopeItem(t, ObjectIdGenerator)).Where(t => outScopeItems.Add(t)).ToList<IPropertyOwnerScopeItem>();
                    if (fileScopeItems.Count > 0)
                        yield return fileScopeItems;
                }

                foreach (var item in GetScopeItemsForChildNodes<IFile>(childNodes, outScopeItems))
                    yield return item;
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                // ToList avoids enumerating the document query twice, once for the files and once
                // for the Union.
                var documents = GetChildDocumentsForGetScopeItems().ToList();
                var files = GetChildFilesForGetScopeItems(documents).SelectMany(files => files);

                List<IPropertyOwner> propertyOwners = documents.Union<IPropertyOwner>(files).ToList();
                // Rows assigned through a concept are yielded before rows assigned directly. These
                // batches are not passed through outScopeItems, so only the child-node recursion
                // below records items in it.
                foreach (var scopeItems in PropertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(propertyOwners))
                    if (scopeItems.Count > 0)
                        yield return scopeItems;

                foreach (var scopeItems in PropertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(propertyOwners))
                    if (scopeItems.Count > 0)
                        yield return scopeItems;

                foreach (var item in GetScopeItemsForChildNodes<ITablePropertyRow>(childNodes, outScopeItems))
                    yield return item;
            }
        }

        /// <summary>
        /// The factory runs only when the cache has no entry for Identifier. It then collects the
        /// distinct identifiers from each query in turn.
        /// </summary>
        public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return cache.GetOrCreate(Identifier, () =>
                {
                    List<CoreObjectIdentifier> items = new List<CoreObjectIdentifier>();
                    var queriesSystem = _registry.QueriesSystem;
                    var queries = queriesSystem.RequestDocumentGroupAsScopeQueriesWhereDocumentGroupIsIn<T>([this]);
                    foreach (var query in queries)
                        items.AddRange(query.Distinct().Execute());
                    return items;
                });
        }
        /// <summary>
        /// The filter is lazy, so membership is checked only as the result is enumerated.
        /// </summary>
        public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new DocumentCatalogNodeLocationableObjectInfo(this);

        public string GetDefaultLocation() => _locateableApiObjectBehavior.GetDefaultLocation();

        /// <summary>
        /// This removes the sequence registered under this group's Id through the common model
        /// registry.
        /// </summary>
        public void PrepareDelete()
        {
            _registry.CommonModelRegistry.DeleteSequence(Id);
        }
        public IModelCollection<IDocumentGroup> DocumentGroups => MembersFactory.EnsureStoredCollectionMember(ref _documentGroupsMember, Data.ChildNodes, this, nameof(DocumentGroups)).Collection;
        IStructureItemData IStructureItem.Data => Data;

        private IPublisher SubscribeDocuments() => AllFilteredElements;
        private IEnumerable<IDocument> DeriveDocuments() => AllFilteredElements.Cast<IDocument>();

        /// <summary>
        /// Files are requested lazily per document and filtered to live ones only when each inner
        /// sequence is enumerated.
        /// </summary>
        private IEnumerable<IEnumerable<IFile>> GetChildFilesForGetScopeItems(IEnumerable<IDocument> documents)
        {
            return documents.Select(document => _registry.DocumentsPackageRegistry.RequestDocumentFilesLazy(document).Where(file => file.IsAlive));
        }

        private IEnumerable<IDocument> GetChildDocumentsForGetScopeItems()
        {
            // This takes all group elements, not only the direct ones, and keeps live documents
            // that the main objects filter allows.
            return GetAllGroupElements().OfType<IDocument>().Where(t => t.IsAlive).Where(t => _registry.MainObjectsFilter.ShouldBeShown(t));
        }

        /// <summary>
        /// A single fresh scope cache is shared by all child nodes in one call. Each child's
        /// batches are filtered through outScopeItems as they are consumed, and empty batches are
        /// dropped.
        /// </summary>
        private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForChildNodes<T>(IEnumerable<IDocumentGroup> childNodes,
            HashSet<IPropertyOwnerScopeItem> outScopeItems) where T : class, IPropertyOwner
        {
            ScopeTemporaryCacheInformation scopesCache = new();
            return childNodes
                .SelectMany(parentNode => parentNode.GetScopeItems<T>(scopesCache),
                    (_, parentItems) => parentItems.Where(outScopeItems.Add).ToList())
                .Where(items => items.Count > 0);
        }

        /// <summary>
        /// A file or table row counts as a member through its owning document. Example: a row owned
        /// by a file owned by document D resolves row to file to D and returns
        /// ContainsMultiElement(D). Anything else, including a file whose owner is not a document,
        /// gives false.
        /// </summary>
        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            if (propValueOwner is IDocument document)
                return ContainsMultiElement(document);
            if (propValueOwner is IFile file && file.FilesOwner is IDocument fileDocument)
                return ContainsMultiElement(fileDocument);
            if (propValueOwner is ITablePropertyRow tablePropertyRow)
                return ContainsPropertyValueOwner(tablePropertyRow.Owner);
            return false;
        }

        protected override void CopyDataToCopiedCatalogNode(IBaseGroup copyOfTheBaseGroup, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
        {
            // The base copy runs first, so the copy already exists with base data before the class
            // id and document links are added.
            base.CopyDataToCopiedCatalogNode(copyOfTheBaseGroup, options, checkProtectionCallback);

            IDocumentGroup copyDocumentGroup = (IDocumentGroup)copyOfTheBaseGroup;

            if (options.HasFlag(ClassificationCopyingOptions.ClassId))
                copyDocumentGroup.ClassId = ClassId;

            if (options.HasFlag(ClassificationCopyingOptions.Documents))
            {
                // Only the direct GroupElements are linked into the copy as multi-cataloged
                // elements, and the documents themselves are not duplicated.
                foreach (var item in GroupElements)
                    copyDocumentGroup.CreateMultiCatalogedElement(item);
            }
        }

        /// <summary>
        /// Union removes a document or file that appears twice.
        /// </summary>
        private IList<IPropertyOwner> GetScopeMembersPropertyOwnersThatAbleToHaveTablePropertyRows()
        {
            return Documents.Union<IPropertyOwner>(Documents.SelectMany(document => ((IFilesOwner)document).Files))
                .ToList();
        }

        /// <summary>
        /// The explicit IDeleteable implementation simply forwards to the base Delete.
        /// </summary>
        void IDeleteable.Delete()
        {
            base.Delete();
        }
    }
}
