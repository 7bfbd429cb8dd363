/*
 * Wraps a stored reference data object as a model object that acts as a structure node, a
 * locatable object and a scope of property owners. Most properties forward to Data, and collection
 * members are built lazily through the registry's members factory. Scope operations either
 * delegate to a behavior object or combine the results of the Catalogs, DocumentCatalog and
 * ViewpointCatalog. Subscriptions to the document and viewpoint catalogs are set up in the
 * constructor and renewed when those members change. When the catalog dies, the event handler
 * raises PropertyChanged for that catalog property. CompleteCreate must run after a new reference
 * is created, and PrepareDelete before it is deleted, because together they create and remove the
 * sequence keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    /// <summary>
    /// Many interface members are implemented explicitly because IAbleToHaveIcon, IOwnerScope and
    /// IStructureItem each expose their own Data type, and all of them resolve to the same
    /// IReferenceData.
    /// </summary>
    public class Reference : ModelObject, IReference, ILocateableApiObject, IStructureItem
    {
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
        private readonly IStructureItemBehavior _structureItemBehavior;
        private readonly IPropertiesModelRegistry _registry;
        
        #region Members
        
        /// <summary>
        /// Each member field is handed by ref to the members factory, which fills it. A
        /// WeakReference does not by itself keep the member alive.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ICatalog>> _catalogsMember;
        private WeakReference<IStoredCollectionMember<IReferenceEntry>> _entryMember;
        private WeakReference<IStoredCollectionMember<IReferenceEntryItem>> _referenceEntryItemDataMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _childStructureItemsMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _allChildStructureItemsMember;
        private WeakReference<ICalculatedCollectionMember<IReferenceEntry>> _entriesMember;
        
        #endregion

        #region Конструкторы
        
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        public Reference(IReferenceData data, IPropertiesModelRegistry registry, 
            ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            // The registry must be stored first, because the behavior factories below and the
            // DocumentCatalog and ViewpointCatalog getters all read it.
            _registry = registry;

            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory
                .CreatePropertyValueOwnersScopeBehavior(this);
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory
                .CreateLocateableApiObjectBehavior(this);
            _structureItemBehavior = _registry.StandardReferencesPackageRegistry.ModelObjectsFactory
                .CreateStructureItemBehavior(this);
            
            // Subscribing to catalogs that already exist lets their IsAlive changes reach
            // EventProcessingHandlerOverride. A catalog that is still null is skipped, and it is
            // picked up later when its member-changed event arrives.
            ResubscribeForDocumentCatalog();
            ResubscribeForViewpointCatalog();
        }
        
        private void ResubscribeForDocumentCatalog()
        {
            // The getter builds a wrapper through the documents factory from Data.DocumentCatalog.
            // The null check treats a null result as "no catalog yet".
            var catalog = DocumentCatalog;
            if (catalog != null)
            {
                SubscribeTo(catalog);
            }
        }
        
        private void ResubscribeForViewpointCatalog()
        {
            var catalog = ViewpointCatalog;
            if (catalog != null)
            {
                SubscribeTo(catalog);
            }
        }
        
        #endregion

        #region Data

        public static string LocationClassId => "ReferenceData";

        public static IRunTimeClass LocationDataRunTimeClass => ReferenceData.RunTimeClass();

        public new IReferenceData Data => (IReferenceData)base.Data;

        /// <summary>
        /// A reference is the top of its own structure, so it reports no parent.
        /// </summary>
        public IStructureItem ParentStructureItem => null;

        public IModelCollection<IStructureItem> ChildStructureItems => _registry
            .CommonModelRegistry.MembersFactory
            .EnsureCalculatedCollectionMember(
                ref _childStructureItemsMember,
                this,
                CalculateChildStructureItems,
                GetPublishersChildStructureItems,
                nameof(ChildStructureItems))
            .Collection;
        
        /// <summary>
        /// Each item of this flattened tree is recomputed from ChildStructureItems and from each
        /// child's own AllChildStructureItems.
        /// </summary>
        public IModelCollection<IStructureItem> AllChildStructureItems => MembersFactory
            .EnsureCalculatedCollectionMember(
                ref _allChildStructureItemsMember, 
                this,
                CalculateAllChildStructureItems,
                GetPublishersAllChildStructureItems,
                nameof(AllChildStructureItems))
            .Collection;

        /// <summary>
        /// Produces a depth-first pre-order walk. Each child is followed at once by its whole
        /// subtree, so catalogs A (containing A1) and B yield A, A1, B.
        /// </summary>
        private IEnumerable<IStructureItem> CalculateAllChildStructureItems()
        {
            foreach (var childStructureItem in ChildStructureItems.AsEnumerable())
            {
                yield return childStructureItem;
                foreach (var deeperItem in childStructureItem.AllChildStructureItems.AsEnumerable())
                {
                    yield return deeperItem;        
                }
            }
        }

        /// <summary>
        /// Lists the direct-children collection plus every child's flattened collection as
        /// publishers. A change at any depth therefore reaches this reference's
        /// AllChildStructureItems.
        /// </summary>
        private IList<IPublisher> GetPublishersAllChildStructureItems()
        {
            var result = new List<IPublisher> { ChildStructureItems };
            
            foreach (var childStructureItem in ChildStructureItems)
            {
                result.Add(childStructureItem.AllChildStructureItems);
            }

            return result;
        }
        
        private IEnumerable<IStructureItem> CalculateChildStructureItems()
        {
            // Union drops duplicates, so a catalog that also appears in Catalogs is listed once.
            // DocumentCatalog or ViewpointCatalog may be null when not yet created, and such a null
            // is left out of the result.
            return Catalogs.OfType<IStructureItem>().Union(new IStructureItem[] { DocumentCatalog, ViewpointCatalog })
                .Where(item => item != null);
        }

        /// <summary>
        /// Only Catalogs is listed as a publisher for the direct children.
        /// </summary>
        private IList<IPublisher> GetPublishersChildStructureItems()
        {
            return new List<IPublisher> { Catalogs };
        }

        public IModelCollection<IStructureItem> AllParentStructureItems => _structureItemBehavior.AllParentStructureItems;

        /// <summary>
        /// Returns true only when the argument is an IAllStandardReferences. Any other structure
        /// item, including null, gives false.
        /// </summary>
        public bool IsSubFor(IStructureItem structureItem)
        {
            if (structureItem is IAllStandardReferences)
            {
                return true;
            }

            return false;
        }
        
        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
        }

        IAbleToHaveIconData IAbleToHaveIcon.Data => Data;

        public int IconCode
        {
            get => Data.IconCode;
            set => Data.IconCode = value;
        }

        /// <summary>
        /// The setter stores the value after ToRtf, so reading Description back gives the RTF form
        /// and not the exact string that was assigned.
        /// </summary>
        public string Description
        {
            get => Data.Description;
            set => Data.Description = value.ToRtf();
        }

        public IModelCollection<ICatalog> Catalogs => MembersFactory
            .EnsureStoredCollectionMember(
                ref _catalogsMember,
                Data.Catalogs,
                this,
                nameof(Catalogs))
            .Collection;
        
        /// <summary>
        /// Every read asks the documents factory for a wrapper around Data.DocumentCatalog. Writing
        /// null clears the stored link through value?.Data.
        /// </summary>
        public IDocumentCatalog DocumentCatalog
        {
            get => _registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocumentCatalog(Data.DocumentCatalog);
            set { Data.DocumentCatalog = value?.Data; }
        }


        #region Entries table property
        
        /// <summary>
        /// A calculated view: DeriveEntries produces the values and SubscribeEntries names what
        /// triggers a recompute. Entry, below, is the stored collection taken straight from
        /// Data.Entry.
        /// </summary>
        public IModelCollection<IReferenceEntry> Entries => MembersFactory
            .EnsureCalculatedCollectionMember(
                ref _entriesMember,
                this,
                DeriveEntries,
                SubscribeEntries,
                 nameof(Entries))
            .Collection;
        
        public IModelCollection<IReferenceEntry> Entry => MembersFactory
            .EnsureStoredCollectionMember(
                ref _entryMember,
                Data.Entry,
                this,
                nameof(Entry))
            .Collection;
        
        #endregion

        /// <summary>
        /// Data.EnsureRoleEntry gets or creates the item for the entry. A null entry passes a null
        /// Data through.
        /// </summary>
        public IReferenceEntryItem EnsureRoleEntry(IReferenceEntry obj)
        {
            var result = _registry.StandardReferencesPackageRegistry.ModelObjectsFactory
                .CreateReferenceEntryItem(Data.EnsureRoleEntry(obj?.Data));

            // An item whose data reports IsCreated and still has an empty Id gets a fresh random
            // Guid. An item that already has an Id keeps it.
            if (result.Data.IsCreated && result.Data.Id == Guid.Empty)
                result.Data.Id = Guid.NewGuid();

            return result;
        }

        public IReferenceEntryItem GetRoleEntry(IReferenceEntry obj)
        {
            return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory
                .CreateReferenceEntryItem(Data.GetRoleEntry(obj?.Data));
        }

        /// <summary>
        /// Returns whatever Data.RemoveRoleEntry reports about the removal.
        /// </summary>
        public bool RemoveRoleEntry(IReferenceEntry obj)
        {
            return Data.RemoveRoleEntry(obj?.Data);
        }

        public IModelCollection<IReferenceEntryItem> ReferenceEntryItemData => MembersFactory
            .EnsureStoredCollectionMember(
                ref _referenceEntryItemDataMember,
                Data.ReferenceEntryItemData,
                this,
                 nameof(ReferenceEntryItemData))
            .Collection;
        
        public IReferencesManager ReferencesManager
        {
            get => _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferencesManager(Data.ReferencesManager);
            set => Data.ReferencesManager = value?.Data;
        }

        IOwnerScopeData IOwnerScope.Data => Data;

        public IReferenceSecurity Security
        {
            get => _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateStandardReferenceSecurity(Data.Security);
            set => Data.Security = value?.Data;
        }

        public IViewpointCatalog ViewpointCatalog
        {
            get => _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointCatalog(Data.ViewpointCatalog);
            set => Data.ViewpointCatalog = value?.Data;
        }
        
        #endregion Data

        #region CompleteCreate
        
        /// <summary>
        /// The order of steps matters here. Security is set first, the document and viewpoint
        /// catalogs are created next, and the references manager is assigned. Default rights are
        /// applied only after that, and the sequence keyed by Id is created last.
        /// </summary>
        public void CompleteCreate()
        {
            Security = _registry.CatalogizationPackageRegistry.CreateStandardReferenceSecurity(this);

            CreateDocumentCatalog();

            CreateViewpointCatalog();
            
            var referencesManager = _registry.StandardReferencesPackageRegistry.ReferencesManager;
            ReferencesManager = referencesManager;
            
            Security.ApplyStandardReferenceDefaultRights();
            
            // This sequence is the one that PrepareDelete removes for the same Id.
            _registry.CommonModelRegistry.CreateSequence(Id);
        }

        #endregion
        
        #region PrepareDelete
        
        public void PrepareDelete()
        {
            _registry.CommonModelRegistry.DeleteSequence(Id);
        }
        
        #endregion

        #region Заготовки методов
        
        #region Методы для размещения СИ
        
        /// <summary>
        /// Only the role entry is removed. The success flag from RemoveRoleEntry is discarded.
        /// </summary>
        public void DeleteReferenceEntry(IReferenceEntry entry)
        {
            RemoveRoleEntry(entry);
        }
        #endregion

        #region Методы каталогов

        /// <summary>
        /// Generates a comb Guid for the new catalog and then takes the same path as the overload
        /// that accepts an explicit id.
        /// </summary>
        public ICatalog CreateCatalog(string catalogName)
        {
            return CreateCatalog(CombGuidHelper.NewGuid(), catalogName);
        }
        
        public ICatalog CreateCatalog(Guid id, string catalogName)
        {
            // The registry creates the catalog under this reference. Predefined concepts are then
            // appointed to it, so every catalog made through this method starts with them.
            var result = _registry.StandardReferencesPackageRegistry.CreateCatalog(id, this, catalogName);
            
            SetPredefinedAppointers(result);

            return result;
        }

        public void CreateDocumentCatalog(Guid documentCatalogId)
        {
            // Unlike the viewpoint variant, nothing is assigned here. The next line reads
            // DocumentCatalog back from Data, so it relies on the registry call having linked the
            // new catalog to this reference.
            _registry.DocumentsPackageRegistry.CreateDocumentCatalog(documentCatalogId, this);
            
            SetPredefinedAppointers(DocumentCatalog);
        }

        public void CreateViewpointCatalog(Guid viewpointCatalogId)
        {
            // The catalog returned by the registry is stored through the ViewpointCatalog setter,
            // and the getter then rebuilds a wrapper around it for SetPredefinedAppointers.
            ViewpointCatalog = _registry.ViewpointPackageRegistry.CreateViewpointCatalog(viewpointCatalogId, this);
            
            SetPredefinedAppointers(ViewpointCatalog);
        }
        
        #endregion

        #region Методы охватов

        public bool IsOrdered => false;
        
        public bool HasExtraData => false;

        public bool FastContains => true;

        /// <summary>
        /// The count comes only from Catalogs and is cached under this reference's Identifier. For
        /// example, catalogs that report 3 and 5 give 8; that value is stored, and a later call
        /// with the same cache object returns 8 without querying the catalogs again.
        /// </summary>
        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            var identifier = Identifier;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(identifier, out var result))
            {
                return result;
            }

            result = Catalogs.Sum(t => t.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation));

            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(identifier, result);

            return result;
        }
        
        IPropertyOwnerScope IPropertyOwnerScope.Intersect(IPropertyOwnerScope inputScope) => 
            _propertyValueOwnersScopeBehavior.Intersect(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Except(IPropertyOwnerScope inputScope) => 
            _propertyValueOwnersScopeBehavior.Except(inputScope);

        IPropertyOwnerScope IPropertyOwnerScope.Union(IPropertyOwnerScope inputScope) => 
            _propertyValueOwnersScopeBehavior.Union(inputScope);

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options) =>
            _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);

        public IList<IContract> GetScopeContracts()
        {
            return _registry.QueriesSystem.RequestStandardReferenceScopeContracts(this);
        }

        /// <summary>
        /// The method is a lazy iterator: nothing runs until the result is enumerated, and each
        /// enumeration gets its own outScopeItems set. That set is shared by every branch below, so
        /// an item already returned for elements is never returned again for groups or table rows.
        /// The branches run in a fixed order: elements, documents, files, viewpoints, groups, link
        /// instances, then table property rows. When ownerType reports IsInterface, every branch
        /// runs.
        /// </summary>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            var ownerType = new PropertyOwnerType(typeof(T));
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

            if (ownerType.IsInterface || ownerType.IsElement)
            {
                foreach (var node in Catalogs)
                {
                    foreach (var list in GetScopeItemsForPropertyOwnerScope<IElement>(node, outScopeItems, scopeTemporaryCacheInformation))
                    {
                        yield return list;
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsDocument)
            {
                // Both documents and files are collected from the document catalog, each as a
                // separate pass.
                foreach (var list in GetScopeItemsForPropertyOwnerScope<IDocument>(
                    DocumentCatalog,
                    outScopeItems,
                    scopeTemporaryCacheInformation))
                {
                    if (list.Count > 0)
                    {
                        yield return list;
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsFile)
            {
                foreach (var list in GetScopeItemsForPropertyOwnerScope<IFile>(
                    DocumentCatalog, 
                    outScopeItems, 
                    scopeTemporaryCacheInformation))
                {
                    if (list.Count > 0)
                    {
                        yield return list;
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsViewpoint)
            {
                foreach (var list in GetScopeItemsForPropertyOwnerScope<IViewpoint>(
                    ViewpointCatalog, 
                    outScopeItems, 
                    scopeTemporaryCacheInformation))
                {
                    if (list.Count > 0)
                    {
                        yield return list;
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsGroup)
            {
                foreach (var node in Catalogs)
                {
                    foreach (var list in GetScopeItemsForPropertyOwnerScope<IGroup>(node, outScopeItems, scopeTemporaryCacheInformation))
                    {
                        if (list.Count > 0)
                        {
                            yield return list;
                        }
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsLinkInstance)
            {
                foreach (var node in Catalogs)
                {
                    foreach (var list in GetScopeItemsForPropertyOwnerScope<ILinkInstance>(node, outScopeItems, scopeTemporaryCacheInformation))
                    {
                        if (list.Count > 0)
                        {
                            yield return list;
                        }
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                // Table property rows can belong to owners in any catalog, so this branch walks
                // Catalogs together with the document and viewpoint catalogs.
                foreach (var node in Catalogs.Union(new IPropertyOwnerScope[] { DocumentCatalog, ViewpointCatalog }))
                {
                    foreach (var list in GetScopeItemsForPropertyOwnerScope<ITablePropertyRow>(node, outScopeItems, scopeTemporaryCacheInformation))
                    {
                        if (list.Count > 0)
                        {
                            yield return list;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Filters each list coming from the given scope against the shared set. Lists that end up
        /// empty are dropped.
        /// </summary>
        private static IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForPropertyOwnerScope<T>(
            IPropertyOwnerScope propertyOwnerScope, 
            HashSet<IPropertyOwnerScopeItem> outScopeItems, 
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            foreach (var list in propertyOwnerScope.GetScopeItems<T>(scopeTemporaryCacheInformation))
            {
                // The Where predicate has a side effect: HashSet.Add returns false for an item
                // already seen, so duplicates are dropped and new items are recorded at the same
                // time. ToList forces this to happen before Count is read. If a was seen earlier,
                // the list [a, b] becomes [b].
                var buffer = list
                    .Where(t => outScopeItems.Add(t))
                    .ToList();
                
                if (buffer.Count > 0)
                {
                    yield return buffer;
                }
            }
        }

        public IEnumerable<T> GetEnumerable<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner => 
            _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(
            bool simplify,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner => 
            _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);

        /// <summary>
        /// Each call starts a fresh ScopeTemporaryCacheInformation, so counts and lists cached by
        /// earlier calls are not reused.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
            where T : class, IPropertyOwner => this.GetPropertyOwnerScopeItems<T>(
            simplify,
            new ScopeTemporaryCacheInformation());

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner => 
            _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);

        /// <summary>
        /// The result is cached per Identifier, so the queries run only once for each cache.
        /// Distinct is applied inside each query, but results from different queries are simply
        /// appended, so the same identifier can appear more than once across queries.
        /// </summary>
        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
            ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return cache.GetOrCreate(Identifier, () =>
            {
                var result = new List<CoreObjectIdentifier>();
                
                foreach (var q in
                         _registry.QueriesSystem.RequestReferenceAsScopeQueries<T>())
                {
                    // Restricts each query to rows whose ReferenceData Id equals this reference's
                    // Id.
                    result.AddRange(q.Distinct().Where(typeof(ReferenceData), "Id", ComparisonMethod.Equal, Id).Execute());
                }

                return result;
            });
        }

        /// <summary>
        /// The fetch below runs eagerly at call time, while the returned Where is deferred and only
        /// evaluates ContainsPropertyValueOwner as the caller enumerates.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(
            ICollection<IPropertyOwnerScopeItem> scopeItems,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var elements = scopeItems
                .Select(x => x.PropertyOwner)
                .OfType<IElement>();

            // This loads the RoleMultiCatalogNode role for all element owners in one batch from
            // the cache. It happens ahead of the per-item checks, which read each element's parent
            // groups.
            _registry.FetchByRoleAndGetFetchedData(
                elements,
                ElementData.RoleMultiCatalogNode,
                DataObjectLoadType.FromCache);

            return scopeItems
                .Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        /// <summary>
        /// The order of the cases matters, because an object that matches several interfaces takes
        /// the first matching case. Membership is tested by Id for elements, links and groups. For
        /// documents, files and viewpoints it is tested by reference identity with the catalog
        /// wrapper just read. Any other owner type gives false.
        /// </summary>
        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            switch (propValueOwner)
            {
                case IElement element:
                    return ContainsClassificationItem(element);
                case ILinkInstance link:
                    // A link counts as contained when the element at either its source or its
                    // destination belongs to this reference.
                    return ContainsClassificationItem(link.SourceLinkableItem.LinkedElement) 
                           || ContainsClassificationItem(link.DestinationLinkableItem.LinkedElement);
                case IGroup group:
                    var reference = group.ParentCatalog.Reference;
                    return reference != null && reference.Id == Id;
                case IDocument document:
                    {
                        var dc = DocumentCatalog;
                        return document.ParentGroups.Any(node => ReferenceEquals(node.ParentCatalog, dc));
                    }
                // A file is checked through the document that owns it. A file with any other kind
                // of owner falls through to default and gives false.
                case IFile file when file.FilesOwner is IDocument owner:
                    {
                        var dc = DocumentCatalog;
                        return owner.ParentGroups.Any(node => ReferenceEquals(node.ParentCatalog, dc));
                    }
                case IViewpoint viewpoint:
                    {
                        var vc = ViewpointCatalog;
                        // A viewpoint with no owner group gives a null vp and so false.
                        var vp = viewpoint.OwnerGroup?.ParentCatalog;

                        return vp != null && ReferenceEquals(vp, vc);
                    }
                case ITablePropertyRow tablePropertyRow:
                    // A table row belongs wherever its owner belongs, so the check recurses on
                    // that owner.
                    return ContainsPropertyValueOwner(tablePropertyRow.Owner);
                default:
                    return false;
            }
        }

        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>
            _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);

        public bool Contains(IPropertyOwner propertyOwner) =>
            Contains(propertyOwner, new ScopeTemporaryCacheInformation());

        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner => 
            this.GetEnumerable<T>(new ScopeTemporaryCacheInformation());


        public void Traverse(int level) => _propertyValueOwnersScopeBehavior.Traverse(level);

        #endregion
        
        #endregion
        
        #region Copy
        /// <summary>
        /// A new reference is created under the given name, and icon and description are copied
        /// onto it. Nothing else is copied unless the Structure flag is set. The DocumentCatalog
        /// and ViewpointCatalog flags are tested only inside the Structure block, so without
        /// Structure they have no effect.
        /// </summary>
        public IReference Copy(string nameOfTheCopy, ClassificationCopyingOptions options,
            ICheckProtectionCallback checkProtectionCallback)
        {
            var result = _registry.StandardReferencesPackageRegistry.CreateReference(nameOfTheCopy);
            
            result.IconCode = IconCode;
            result.Description = Description;
                        
            if (options.HasFlag(ClassificationCopyingOptions.Structure))
            {
                foreach (var c in Catalogs)
                {
                    // Each catalog copies itself into the new reference and keeps its own name.
                    c.CopyTo(result, c.Name, options, checkProtectionCallback);
                }
                
                if (options.HasFlag(ClassificationCopyingOptions.DocumentCatalog))
                {
                    // Only the root nodes are copied here, into the new reference's document
                    // catalog. CompleteCreate or the registry's CreateReference is assumed to have
                    // created that catalog already.
                    foreach (var c in DocumentCatalog.RootNodes)
                    {
                        c.CopyTo(result.DocumentCatalog, c.Name, options, checkProtectionCallback);
                    }
                    
                    // ClassId is copied only when the matching catalog flag is also set, because
                    // this check sits inside that catalog's block.
                    if (options.HasFlag(ClassificationCopyingOptions.ClassId))
                    {
                        result.DocumentCatalog.ClassId = DocumentCatalog.ClassId;
                    }
                }

                if (options.HasFlag(ClassificationCopyingOptions.ViewpointCatalog))
                {
                    foreach (var c in ViewpointCatalog.RootNodes)
                    {
                        c.CopyTo(result.ViewpointCatalog, c.Name, options, checkProtectionCallback);
                    }
                    
                    if (options.HasFlag(ClassificationCopyingOptions.ClassId))
                    {
                        result.ViewpointCatalog.ClassId = ViewpointCatalog.ClassId;
                    }
                }
            }
            
            return result;
        }
        #endregion

        #region InfoTableBinding

        LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new StandardReferenceLocationableObjectInfo(this);

        public string GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        #endregion InfoTableBinding

        #region IDeleteable

        public void Delete() => Data.PrivateDelete();

        #endregion IDeleteable

        #region Calculations

        /// <summary>
        /// Drops dead or missing entries, then sorts them. Document catalogs come first, other base
        /// catalogs next, and everything else last, sorted by name within each group. False sorts
        /// before true, so the entries Alpha (plain), Doc (document catalog) and Beta (base
        /// catalog) come out as Doc, Beta, Alpha.
        /// </summary>
        private IEnumerable<IReferenceEntry> DeriveEntries()
        {
            return ReferenceEntryItemData
                .Select(entry => entry.Entry)
                .Where(t => t != null && t.IsAlive)
                .OrderBy(item => !(item is IDocumentCatalog))
                .ThenBy(item => !(item is IBaseCatalog))
                .ThenBy(entry => entry.Name);
        }
        
        /// <summary>
        /// Publishers are the item collection plus a hard subscription to IsAlive on each live
        /// entry. When an entry dies, Entries is recomputed, matching the IsAlive filter in
        /// DeriveEntries.
        /// </summary>
        private IList<IPublisher> SubscribeEntries()
        {
            var publishers = new List<IPublisher> { ReferenceEntryItemData };
            publishers.AddRange(ReferenceEntryItemData
                .Where(item => item.Entry != null && item.Entry.IsAlive)
                .Select(item => new MemberProxy(item.Entry, nameof(IAbleToDie.IsAlive), SubscriptionMode.Hard)));
            return publishers;
        }

        #endregion
        
        #region Processing events

        /// <summary>
        /// Maps the member names of the stored data to PropertyChanged notifications for the
        /// matching wrapper property. A catalog change first renews the subscription to the new
        /// catalog object. Member names not listed here raise nothing beyond what the base class
        /// does.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(IconCode):
                    OnPropertyChanged(nameof(IconCode));
                    break;
                case nameof(Name):
                    OnPropertyChanged(nameof(Name));
                    break;
                case nameof(Description):
                    OnPropertyChanged(nameof(Description));
                    break;
                case nameof(DocumentCatalog):
                    ResubscribeForDocumentCatalog();
                    OnPropertyChanged(nameof(DocumentCatalog));
                    break;
                case nameof(ReferencesManager):
                    OnPropertyChanged(nameof(ReferencesManager));
                    break;
                case nameof(Security):
                    OnPropertyChanged(nameof(Security));
                    break;
                case nameof(ViewpointCatalog):
                    ResubscribeForViewpointCatalog();
                    OnPropertyChanged(nameof(ViewpointCatalog));
                    break;
            }
        }

        /// <summary>
        /// Reacts only to IsAlive changes coming from the subscribed document or viewpoint catalog,
        /// and raises PropertyChanged for that catalog property. All other events are left to the
        /// base handler.
        /// </summary>
        protected override void EventProcessingHandlerOverride(IPublisher publisher, ISubscriber subscriber, Event @event)
        {
            base.EventProcessingHandlerOverride(publisher, subscriber, @event);

            if (@event is PropertyChangedEvent propertyChangedEvent)
            {
                if (publisher == ViewpointCatalog && propertyChangedEvent.PropertyName == nameof(IAbleToDie.IsAlive))
                    OnPropertyChanged(nameof(ViewpointCatalog));

                if (publisher == DocumentCatalog && propertyChangedEvent.PropertyName == nameof(IAbleToDie.IsAlive))
                    OnPropertyChanged(nameof(DocumentCatalog));
    
            }
        }


        #endregion

        #region Private methods

        /// <summary>
        /// The direct cast throws InvalidCastException if the catalog is not an IConceptAppointer.
        /// Every predefined concept is added as auto-added to elements, inheritable and predefined.
        /// </summary>
        private void SetPredefinedAppointers(IBaseCatalog baseCatalog)
        {
            var predefinedAppointer = (IConceptAppointer)baseCatalog;
            foreach (var concept in predefinedAppointer.GetPredefinedConcepts())
            {
                predefinedAppointer.AddConcept(
                    concept: concept,
                    options: AppointedConceptOptions.AutoAddToElements |
                             AppointedConceptOptions.Inheritable |
                             AppointedConceptOptions.Predefined);
            }
        }

        public void CreateDocumentCatalog()
        {
            CreateDocumentCatalog(CombGuidHelper.NewGuid());
        }

        public void CreateViewpointCatalog()
        {
            CreateViewpointCatalog(CombGuidHelper.NewGuid());
        }
        /// <summary>
        /// A node matches when its catalog's reference has the same Id as this one. The comparison
        /// is by Id, so any wrapper instance of this reference counts, and groups whose catalog has
        /// no reference are skipped.
        /// </summary>
        private bool ContainsClassificationItem(IElement element)
        {
            return element.ParentGroups
                .OfType<IGroup>()
                .Any(node =>
                {
                    var reference = node.ParentCatalog.Reference;
                    return reference != null && reference.Id == Id;
                });
        }
        #endregion



        public Guid Id { get => Data.Id; set => Data.Id = value; }
        IStructureItemData IStructureItem.Data => Data;
    }
}
