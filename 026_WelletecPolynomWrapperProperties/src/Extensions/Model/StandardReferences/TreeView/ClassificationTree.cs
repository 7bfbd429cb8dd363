/*
 * Builds a virtual tree over the standard references: catalogs, groups, elements, document and
 * viewpoint catalogs, documents and files, with reference entries as nodes that wrap another
 * object. The flags in Options decide which child collections each node subscribes to and which
 * path is rebuilt when an object is located. GetPublishers picks the child publishers by the
 * node's object type, and a reference entry passes through to the object it wraps. PrepareLocation
 * stores parent objects from the tree element in a Location, and AddHierarchy reads them back by
 * type to build the ancestor path. That path ends with the located object itself.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using ILocateableApiObject = Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject;
using IGroupPropertyOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner;
using IViewpointCatalog = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog;
using IViewpoint = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint;
using IViewpointGroup = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup;
using IDocumentGroup = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup;
using IDocument = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument;
using IFile = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IFile;
using IDocumentCatalog = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog;
using IMultiGroup = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup;
using IMultiCatalog = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalog;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;
using IMultiCatalogedItem = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalogedItem;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    /// <summary>
    /// Выборка объектов библиотеки, содержащихся в дереве классификаторов библиотек стандартов.
    /// </summary>
    [Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.LocationProducerAttribute(Id = "1EB9C616-BC33-4B47-A045-A171F86CDD07")]
    public class ClassificationTree : PropertiesModelTree
    {
        /// <summary>
        /// Registry that supplies the standard reference package. It is used to reach all
        /// references, to find the reference that owns a catalog, and to build the iterator.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Создать новый экземпляр.
        /// </summary>
        /// <param name="registry">Реестр.</param>
        /// <param name="subscriptionsManager">Менеджер подписок.</param>
        /// <param name="root">Корневой узел (<see cref="Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IAllStandardReferences"/>).</param>
        /// <param name="options">Опции отображения.</param>
        /// <param name="className">Имя класса провайдера.</param>
        public ClassificationTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IModelObject root, ClassificationTreeOptions options, string className = null)
            : base(registry, subscriptionsManager, root, registry.CommonModelRegistry.ObjectIdGenerator, className ?? "ClassificationTree")
        {
            // Kept separately because the subscription and path methods need the properties
            // registry, not only what the base tree receives.
            _registry = registry;
            // Options starts as the given flags, and the bool properties below read and change it
            // afterwards.
            Options = options;
            // The filter is built once with this tree. CoreFilter has only a getter, so it cannot
            // be replaced later.
            CoreFilter = new ClassificationTreeFilter(registry, this);
        }

        /// <summary>
        /// Опции отображения.
        /// </summary>
        public ClassificationTreeOptions Options { get; set; }

        /// <summary>
        /// Отображать ли объекты в классификаторах.
        /// </summary>
        public bool Elements
        {
            // Each flag property reads its bit with HasFlag and writes it through SetOption.
            // Setting a flag only changes Options; nothing here rebuilds existing subscriptions.
            get => Options.HasFlag(ClassificationTreeOptions.Elements);
            set => SetOption(ClassificationTreeOptions.Elements, value);
        }

        /// <summary>
        /// Отображать ли записи в классификаторах.
        /// </summary>
        public bool OnlyEntries
        {
            get => Options.HasFlag(ClassificationTreeOptions.OnlyEntries);
            set => SetOption(ClassificationTreeOptions.OnlyEntries, value);
        }

        /// <summary>
        /// Отображать ли классификаторы документов.
        /// </summary>
        public bool DocumentCatalog
        {
            get => Options.HasFlag(ClassificationTreeOptions.DocumentCatalog);
            set => SetOption(ClassificationTreeOptions.DocumentCatalog, value);
        }

        /// <summary>
        /// Отображать только классификаторы документов.
        /// </summary>
        public bool OnlyDocumentCatalog
        {
            get => Options.HasFlag(ClassificationTreeOptions.OnlyDocumentCatalog);
            set => SetOption(ClassificationTreeOptions.OnlyDocumentCatalog, value);
        }

        /// <summary>
        /// Отображать ли документы в классификаторах.
        /// </summary>
        public bool Documents
        {
            get => Options.HasFlag(ClassificationTreeOptions.Documents);
            set => SetOption(ClassificationTreeOptions.Documents, value);
        }

        /// <summary>
        /// Отображать ли файлы документов.
        /// </summary>
        public bool Files
        {
            get => Options.HasFlag(ClassificationTreeOptions.Files);
            set => SetOption(ClassificationTreeOptions.Files, value);
        }

        /// <summary>
        /// Отображать ли классификаторы точек зрения.
        /// </summary>
        public bool ViewpointCatalog
        {
            get => Options.HasFlag(ClassificationTreeOptions.ViewpointCatalog);
            set => SetOption(ClassificationTreeOptions.ViewpointCatalog, value);
        }

        /// <summary>
        /// Отображать ли точки зрения.
        /// </summary>
        public bool Viewpoints
        {
            get => Options.HasFlag(ClassificationTreeOptions.Viewpoints);
            set => SetOption(ClassificationTreeOptions.Viewpoints, value);
        }
        
        /// <summary>
        /// Created on the first read of Iterator and then reused, so every caller gets the same
        /// iterator instance.
        /// </summary>
        private ITreeIterator _treeIterator;
        
        /// <inheritdoc />
        public override ITreeIterator Iterator => _treeIterator ?? (_treeIterator = new ClassificationTreeIterator(this, _registry));

        /// <inheritdoc />
        public override CoreVirtualTreeFilter CoreFilter { get; }

        /// <inheritdoc />
        public override void SubscribeDisplayValue(TreeElement element)
        {
            // A reference entry shows the name of the object it wraps rather than its own. This
            // applies only if that object can have a name; otherwise the base handling is used.
            if ((element.InnerObject is IReferenceEntryItem referenceEntry) && (referenceEntry.Entry is IAbleToHaveName name))
            {
                // Subscribing through a proxy on Name keeps the node's text in step when the
                // wrapped object is renamed.
                element.SubscribeDisplayValue(new MemberProxy(name, nameof(IAbleToHaveName.Name)));

                return;
            }

            base.SubscribeDisplayValue(element);
        }

        /// <inheritdoc />
        public override string GetDisplayValue(object @object)
        {
            // Same rule as SubscribeDisplayValue, applied to a one-time read of the name.
            if ((@object is IReferenceEntryItem referenceEntry) && (referenceEntry.Entry is IAbleToHaveName name))
            {
                return name.Name;
            }

            return base.GetDisplayValue(@object);
        }

        /// <inheritdoc />
        public override void SubscribeIconCode(TreeElement element)
        {
            // A reference entry takes its icon from the wrapped object when that object has one,
            // and the icon is subscribed so it stays current.
            if ((element.InnerObject is IReferenceEntryItem referenceEntry) && (referenceEntry.Entry is IAbleToHaveIcon icon))
            {
                element.SubscribeIconCode(new MemberProxy(icon, nameof(IAbleToHaveIcon.IconCode)));

                return;
            }

            base.SubscribeIconCode(element);
        }

        /// <inheritdoc />
        public override int GetIconCode(TreeElement element)
        {
            // This is the one-time counterpart to SubscribeIconCode and uses the same entry rule.
            if ((element.InnerObject is IReferenceEntryItem referenceEntry) && (referenceEntry.Entry is IAbleToHaveIcon icon))
            {
                return icon.IconCode;
            }

            return base.GetIconCode(element);
        }

        /// <summary>
        /// Sets or clears one flag without touching the others. For example, with Options =
        /// Elements | Files, SetOption(Files, false) leaves Elements, and SetOption(Documents,
        /// true) gives Elements | Files | Documents.
        /// </summary>
        private void SetOption(ClassificationTreeOptions option, bool value)
        {
            if (value)
            {
                Options |= option;

                return;
            }

            // Clearing a flag that is not set leaves Options unchanged.
            Options &= ~option;
        }

        /// <inheritdoc />
        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            // The publishers are collections or member proxies whose changes drive the children of
            // this node.
            var publishers = GetPublishers(element, innerObject);

            // A node with no child publishers, such as a document while Files is off, is not
            // subscribed at all.
            if (publishers.Any())
            {
                element.SubscribeChildren(publishers);
            }
        }

        /// <summary>
        /// Chooses the child publishers by the object's type. The first matching case wins, so an
        /// object that matches several interfaces is handled by the earliest one. For example, a
        /// group is tested before a document group, and a reference catalog before a document
        /// catalog.
        /// </summary>
        private IList<IPublisher> GetPublishers(TreeElement element, IIdentificable innerObject)
        {
            switch (innerObject)
            {
                // The group, document group and viewpoint group cases come before the catalog
                // cases.
                case IGroup group:
                    return SubscribeChildrenForGroup(group);
                case IDocumentGroup documentGroup:
                    return SubscribeChildrenForDocumentGroup(documentGroup);
                case IViewpointGroup viewpointGroup:
                    return SubscribeChildrenForViewpointGroup(viewpointGroup);
                case ICatalog referenceCatalog:
                    return SubscribeChildrenForReferenceCatalog(referenceCatalog);
                case IDocumentCatalog documentCatalog:
                    return SubscribeChildrenForDocumentCatalog(documentCatalog);
                case IViewpointCatalog viewpointCatalog:
                    return SubscribeChildrenForViewpointCatalog(viewpointCatalog);
                // An entry has no children of its own. It recurses into its Entry, so the entry
                // node lists exactly what the wrapped object would list.
                case IReferenceEntryItem referenceEntry:
                    return SubscribeChildrenForReferenceEntry(element, referenceEntry);
                case IReference standardReference:
                    return SubscribeChildrenForStandardReference(standardReference);
                // Only the type matters here. The root takes its data from the registry, not from
                // the object.
                case IAllStandardReferences _:
                    return SubscribeChildrenForAllStandardReferences();
                case IDocument document:
                    return SubscribeChildrenForDocument(document);
                // Any other type yields an empty list, so it gets no child subscription.
                default:
                    return new List<IPublisher>();
            }
        }

        /// <summary>
        /// Subscribes to the collection of all references, so that references being added or
        /// removed update the root. It also adds the publishers of each reference present when the
        /// call runs.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForAllStandardReferences()
        {
            var list = new List<IPublisher>();
            var references = _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;
            
            // The collection itself comes first, ahead of the per-reference publishers.
            list.Add(references);
            // Each reference adds its own publishers, chosen by the current flags.
            foreach (var standardReference in references)
            {
                list.AddRange(SubscribeChildrenForStandardReference(standardReference));
            }
            
            return list;
        }

        /// <summary>
        /// Collects the publishers under one reference. OnlyEntries chooses between its entries and
        /// its catalogs. The document and viewpoint catalog flags can then add proxies on the
        /// liveness of those catalogs when they exist.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForStandardReference(IReference standardReference)
        {
            var list = new List<IPublisher>();

            // In entry mode the catalogs are reached through entries, so the catalog collection is
            // not subscribed.
            if (OnlyEntries)
            {
                // Подписываемся на контейнер записей, чтобы отображать новые записи и изменения существующих записей.
                list.Add(standardReference.Entries);
                // Подписываемся на классификатор документов: он доступен только после добавления хотя бы одной записи.
                var documentCatalog = standardReference.DocumentCatalog;
                if (documentCatalog != null)
                {
                    // The proxy is on IsAlive, so the node is refreshed when the catalog's
                    // liveness changes.
                    list.Add(new MemberProxy(documentCatalog, nameof(IModelObject.IsAlive)));
                }

                // Подписываемся на классификатор точек зрения: он доступен только после добавления хотя бы одной записи.
                var viewpointCatalog = standardReference.ViewpointCatalog;
                if (viewpointCatalog != null)
                {
                    list.Add(new MemberProxy(viewpointCatalog, nameof(IModelObject.IsAlive)));
                }
            }
            else
            {
                // Without entry mode the reference shows its catalogs directly.
                list.Add(standardReference.Catalogs);
            }

            // OnlyDocumentCatalog counts as DocumentCatalog here, so either flag subscribes the
            // document catalog.
            if (DocumentCatalog || OnlyDocumentCatalog)
            {
                // Подписываемся на классификатор документов: он доступен только после добавления хотя бы одной записи.
                var documentCatalog = standardReference.DocumentCatalog;
                if (documentCatalog != null)
                {
                    list.Add(new MemberProxy(documentCatalog, nameof(IModelObject.IsAlive)));
                }
            }

            // Viewpoint catalogs are subscribed only under the ViewpointCatalog flag. Entry mode
            // can also add them, as shown above.
            if (ViewpointCatalog)
            {
                // Подписываемся на классификатор точек зрения: он доступен только после добавления хотя бы одной записи.
                var viewpointCatalog = standardReference.ViewpointCatalog;
                if (viewpointCatalog != null)
                {
                    list.Add(new MemberProxy(viewpointCatalog, nameof(IModelObject.IsAlive)));
                }
            }

            return list;
        }

        /// <summary>
        /// Passes the same tree element through, so the wrapped object is handled with this entry
        /// node's context.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForReferenceEntry(TreeElement element, IReferenceEntryItem referenceEntry)
        {
            return GetPublishers(element, referenceEntry.Entry);
        }
        
        /// <summary>
        /// Document and viewpoint catalogs both expose their children as RootNodes, so they share
        /// this helper.
        /// </summary>
        private void SubscribeChildrenForCatalog(IBaseCatalog baseCatalog, IList<IPublisher> publishers)
        {
            publishers.Add(baseCatalog.RootNodes);
        }
        
        /// <summary>
        /// A reference catalog lists only its filtered top groups. Elements appear under groups,
        /// not under the catalog.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForReferenceCatalog(ICatalog referenceCatalog)
        {
            return new List<IPublisher>
            {
                referenceCatalog.FilteredGroups
            };
        }

        private IList<IPublisher> SubscribeChildrenForDocumentCatalog(IDocumentCatalog documentCatalog)
        {
            var list = new List<IPublisher>();
            SubscribeChildrenForCatalog(documentCatalog, list);
            return list;
        }

        private IList<IPublisher> SubscribeChildrenForViewpointCatalog(IViewpointCatalog viewpointCatalog)
        {
            var list = new List<IPublisher>();
            SubscribeChildrenForCatalog(viewpointCatalog, list);
            return list;
        }

        /// <summary>
        /// Subgroups are always listed. The group's ordered filtered items are added only when
        /// Elements is set.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForGroup(IGroup group)
        {
            var list = new List<IPublisher>
            {
                group.FilteredGroups
            };
            if (Elements)
            {
                list.Add(group.FilteredItemsOrdered);
            }

            return list;
        }
        
        /// <summary>
        /// Document groups follow the same rule as groups, with the Documents flag deciding whether
        /// documents appear.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForDocumentGroup(IDocumentGroup documentGroup)
        {
            var list = new List<IPublisher>
            {
                documentGroup.FilteredGroups
            };
            if (Documents)
            {
                list.Add(documentGroup.FilteredItemsOrdered);
            }

            return list;
        }

        /// <summary>
        /// Viewpoint groups list their child nodes. The viewpoints themselves are added only when
        /// Viewpoints is set.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForViewpointGroup(IViewpointGroup viewpointGroup)
        {
            var list = new List<IPublisher>
            {
                viewpointGroup.ChildNodes
            };
            if (Viewpoints)
            {
                list.Add(viewpointGroup.Viewpoints);
            }

            return list;
        }

        /// <summary>
        /// A document has children only when Files is set. Otherwise the list is empty and
        /// SubscribeChildren skips it.
        /// </summary>
        private IList<IPublisher> SubscribeChildrenForDocument(IDocument document)
        {
            var list = new List<IPublisher>();
            if (Files)
            {
                list.Add(document.Files);
            }

            return list;
        }
        
        /// <inheritdoc />
        public override IEnumerable<ILocationableObjectHolder> GetHolders(ILocationableObjectHolder holder)
        {
            // The base result is returned as is unless the root is the all-references object.
            var holders = base.GetHolders(holder);
            // Equals is used so that a root that is equal to the registry's all-references object,
            // but not the same instance, also counts.
            if (!Equals(Root, _registry.StandardReferencesPackageRegistry.AllStandardReferences))
            {
                return holders;
            }

            // When the tree is rooted at all references, the first holder from the base is
            // dropped.
            return holders.Skip(1);
        }

        /// <inheritdoc />
        public static ILocationProducer GetLocationProducer(object registry)
        {
            // Any registry that is not a properties registry gives no producer, and the caller
            // receives null.
            if (!(registry is IPropertiesModelRegistry propertiesRegistry))
            {
                return null;
            }

            // The producer is a full tree over all references with every option on. It is built
            // without a subscriptions manager.
            return new ClassificationTree(propertiesRegistry, null, propertiesRegistry.StandardReferencesPackageRegistry.AllStandardReferences, ClassificationTreeOptions.All);
        }

        /// <summary>
        /// Finds the owning reference through the registry from the group's parent catalog. A null
        /// result means no reference owns that catalog.
        /// </summary>
        private IReference GetStandardReference(IMultiGroup item)
        {
            return _registry.StandardReferencesPackageRegistry.GetStandardReference(item.ParentCatalog);
        }

        /// <summary>
        /// Resolves through the owner group, so it relies on the multi-group overload above.
        /// </summary>
        private IReference GetStandardReference(IGroupPropertyOwner item)
        {
            return GetStandardReference(item.OwnerGroup);
        }
        
        /// <summary>
        /// A catalog's path is just its reference. The catalog itself is appended by the caller or
        /// by AddHierarchy.
        /// </summary>
        private static void GetPath(ICatalog item, List<IIdentificable> result)
        {
            result.Add(item.Reference);
        }

        /// <summary>
        /// The path is the entry's reference followed by the entry: [EntryReference, entry].
        /// </summary>
        private static void GetPath(List<IIdentificable> result, IReferenceEntryItem referenceEntry)
        {
            GetPath(referenceEntry, result);
            result.Add(referenceEntry);
        }
        
        /// <summary>
        /// The path is the catalog's path, then the catalog, then the group's ancestors in reverse
        /// order of AllParentNodes. For example, if AllParentNodes yields [P2, P1], the result is
        /// [reference, catalog, P1, P2].
        /// </summary>
        private static void GetPath(IGroup item, List<IIdentificable> result)
        {
            GetPath(item.ParentCatalog, result);
            result.Add(item.ParentCatalog);
            // Reverse is the LINQ extension, so AllParentNodes itself is not reordered.
            result.AddRange(item.AllParentNodes.Reverse());
        }
        
        /// <summary>
        /// The path runs through an entry rather than a catalog: [EntryReference, entry, reversed
        /// ancestors]. The group itself is appended afterwards by AddHierarchy.
        /// </summary>
        private static void GetPath(IMultiGroup item, List<IIdentificable> result, IReferenceEntryItem referenceEntry)
        {
            GetPath(referenceEntry, result);
            result.Add(referenceEntry);
            result.AddRange(item.AllParentNodes.Reverse());
        }
        
        /// <summary>
        /// The path of an owned item is its group's path followed by the group. The item is added
        /// last by AddHierarchy.
        /// </summary>
        private void GetPath(IGroupPropertyOwner item, IMultiGroup group, List<IIdentificable> result)
        {
            GetPath(group, result);
            result.Add(group);
        }

        /// <summary>
        /// A multi-cataloged item is placed under its MultiGroup, whose path comes from the
        /// parent-catalog overload.
        /// </summary>
        private void GetPath(IMultiCatalogedItem item, List<IIdentificable> result)
        {
            var group = item.MultiGroup;
            GetPath(group, result);
            result.Add(group);
        }
        
        /// <summary>
        /// In entry mode, the entry path comes first, then the group's own catalog path, then the
        /// group.
        /// </summary>
        private void GetPath(IGroupPropertyOwner item, IMultiGroup group, List<IIdentificable> result, IReferenceEntryItem referenceEntry)
        {
            GetPath(referenceEntry, result);
            result.Add(referenceEntry);
            GetPath(group, result);
            result.Add(group);
        }

        /// <summary>
        /// An entry's path holds only its owning reference. The entry itself is appended by the
        /// caller.
        /// </summary>
        private static void GetPath(IReferenceEntryItem item, List<IIdentificable> result)
        {
            result.Add(item.EntryReference);
        }

        private static void GetPath(IViewpointCatalog item, List<IIdentificable> result)
        {
            result.Add(item.Reference);
        }

        /// <summary>
        /// A viewpoint sits under its owner group, whose path resolves through the viewpoint group
        /// overload.
        /// </summary>
        private static void GetPath(IViewpoint item, List<IIdentificable> result)
        {
            GetPath(item.OwnerGroup, result);
            result.Add(item.OwnerGroup);
        }

        /// <summary>
        /// Finds an entry that belongs to both the catalog's reference and the catalog. If one is
        /// found, the path becomes [EntryReference, entry]. If none is found, nothing is added, and
        /// AddHierarchy's final step leaves only the catalog.
        /// </summary>
        private static void GetPathViaEntries(ICatalog item, List<IIdentificable> result)
        {
            var standardReference = item.Reference;
            var entries = item.ReferenceEntryItemData;
            // Intersect keeps the order of the reference's entries, so the first shared entry in
            // that order is chosen.
            var entry = standardReference.ReferenceEntryItemData.Intersect(entries).FirstOrDefault();
            if (entry != null)
            {
                GetPath(result, entry);
            }
        }

        /// <summary>
        /// Looks for an entry of the reference that is linked to an ancestor group or to the
        /// catalog. The first match becomes the group's entry path.
        /// </summary>
        private static void GetPathViaEntries(IGroup item, List<IIdentificable> result)
        {
            var catalog = item.ParentCatalog;
            var standardReference = catalog.Reference;
            // Only the ancestors from AllParentNodes that are groups are searched. Distinct
            // removes entries shared by several ancestors before the catalog's entries are
            // appended.
            var groupEntries = item.AllParentNodes.OfType<IGroup>().SelectMany(node => node.ReferenceEntryItemData).Distinct().ToList();
            groupEntries.AddRange(catalog.ReferenceEntryItemData);
            // Duplicates left by the catalog's entries do not matter, because Intersect returns
            // distinct results. For example, with reference entries [E1, E2, E3] and collected
            // entries [E3, E2], the result is E2.
            var entry = standardReference.ReferenceEntryItemData.Intersect(groupEntries).FirstOrDefault();
            if (entry != null)
            {
                GetPath(item, result, entry);
            }
        }
        
        /// <summary>
        /// This mirrors the group version for document groups and uses the same intersection rule.
        /// </summary>
        private static void GetPathViaEntries(IDocumentGroup item, List<IIdentificable> result)
        {
            var catalog = item.ParentCatalog;
            var standardReference = catalog.Reference;
            var groupEntries = item.AllParentNodes.OfType<IDocumentGroup>().SelectMany(node => node.ReferenceEntryItemData).Distinct().ToList();
            groupEntries.AddRange(catalog.ReferenceEntryItemData);
            var entry = standardReference.ReferenceEntryItemData.Intersect(groupEntries).FirstOrDefault();
            if (entry != null)
            {
                GetPath(item, result, entry);
            }
        }
        
        /// <summary>
        /// Picks an entry for an owned item from the entries of its ancestor groups and of the
        /// group's catalog. The kind of group decides which ancestors are read.
        /// </summary>
        private void GetPathViaEntries(IGroupPropertyOwner item, IMultiGroup group, List<IIdentificable> result)
        {
            var standardReference = GetStandardReference(item);
            var itemEntries = new List<IReferenceEntryItem>();
            // For ordinary groups the item's AllParentNodes are searched. For document groups its
            // ParentGroups are searched.
            if (group is IGroup)
            {
                itemEntries.AddRange(item.AllParentNodes.OfType<IGroup>().SelectMany(node => node.ReferenceEntryItemData).Distinct().ToList());
                itemEntries.AddRange(group.ParentCatalog.ReferenceEntryItemData);
            }
            else if (group is IDocumentGroup)
            {
                // If the group is neither kind, itemEntries stays empty, so no entry matches and
                // no path is added.
                itemEntries.AddRange(item.ParentGroups.OfType<IDocumentGroup>().SelectMany(node => node.ReferenceEntryItemData).Distinct().ToList());
                itemEntries.AddRange(group.ParentCatalog.ReferenceEntryItemData);
            }

            // The match follows the order of the reference's entries. The reference comes from
            // GetStandardReference and must be non-null here.
            var entry = standardReference.ReferenceEntryItemData.Intersect(itemEntries).FirstOrDefault();
            if (entry != null)
            {
                GetPath(item, group, result, entry);
            }
        }
        
        /// <summary>
        /// A document catalog's path is just its reference, as for the other catalog kinds.
        /// </summary>
        private static void GetPath(IDocumentCatalog item, List<IIdentificable> result)
        {
            result.Add(item.Reference);
        }
        
        /// <summary>
        /// The reference is looked up through the registry, and nothing is added when no reference
        /// owns the catalog.
        /// </summary>
        private void GetPath(IMultiCatalog item, List<IIdentificable> result)
        {
            var standardReference = _registry.StandardReferencesPackageRegistry.GetStandardReference(item);
            if (standardReference != null)
            {
                result.Add(standardReference);
            }
        }
        
        /// <summary>
        /// Uses the same layout as the group path: [catalog path, catalog, ancestors in reverse
        /// order of AllParentNodes].
        /// </summary>
        private static void GetPath(IDocumentGroup item, List<IIdentificable> result)
        {
            GetPath(item.ParentCatalog, result);
            result.Add(item.ParentCatalog);
            result.AddRange(item.AllParentNodes.Reverse());
        }

        /// <summary>
        /// Uses the same layout for viewpoint groups: [catalog path, catalog, reversed ancestors].
        /// </summary>
        private static void GetPath(IViewpointGroup item, List<IIdentificable> result)
        {
            GetPath(item.ParentCatalog, result);
            result.Add(item.ParentCatalog);
            result.AddRange(item.AllParentNodes.Reverse());
        }
        
        /// <summary>
        /// For a multi-group, ancestors are sorted by depth rather than reversed, so the path goes
        /// from the top down.
        /// </summary>
        private void GetPath(IMultiGroup item, List<IIdentificable> result)
        {
            GetPath(item.ParentCatalog, result);
            result.Add(item.ParentCatalog);
            // Each ancestor's own ancestor count is its depth. For example, A with 0 ancestors and
            // B with 1 come out as A, B whatever order AllParentNodes uses.
            result.AddRange(item.AllParentNodes.OrderBy(group => group.AllParentNodes.Count));
        }

        /// <inheritdoc />
        protected override void AddHierarchy(Location location, List<IIdentificable> hierarchy)
        {
            // Builds the ancestor path of the located object. The reference entry and parent
            // objects stored by PrepareLocation are read back by type.
            var locatableObject = location.BaseObject;
            // Null when the object was not reached through a reference entry. Most cases below
            // branch on this value together with OnlyEntries.
            var referenceEntry = location[typeof(IReferenceEntryItem)] as IReferenceEntryItem;
            // Case order matters: the multi-cataloged item is tested first, and each "when
            // referenceEntry == null" case must come before its unguarded twin.
            switch (locatableObject)
            {
                // A multi-cataloged item goes through its MultiGroup in every mode.
                case IMultiCatalogedItem item:
                    GetPath(item, hierarchy);
                    break;
                // With no known entry, entry mode has to search for one, and otherwise the direct
                // catalog path is used.
                case ICatalog catalog when referenceEntry == null:
                    if (OnlyEntries)
                    {
                        GetPathViaEntries(catalog, hierarchy);
                    }
                    else
                    {
                        GetPath(catalog, hierarchy);
                    }
                    break;
                // A known entry is used only in entry mode. Otherwise the direct path ignores it.
                case ICatalog catalog:
                    if (!OnlyEntries)
                    {
                        GetPath(catalog, hierarchy);
                        break;
                    }
                    GetPath(hierarchy, referenceEntry);
                    break;
                // Groups follow the same three-way choice as catalogs: search for an entry, use
                // the known entry, or take the direct path.
                case IGroup group when referenceEntry == null:
                    if (OnlyEntries)
                    {
                        GetPathViaEntries(group, hierarchy);
                    }
                    else
                    {
                        GetPath(group, hierarchy);
                    }
                    break;
                // With a known entry in entry mode the path is [EntryReference, entry, reversed
                // ancestors].
                case IGroup group:
                    if (!OnlyEntries)
                    {
                        GetPath(group, hierarchy);
                        break;
                    }
                    GetPath(group, hierarchy, referenceEntry);
                    break;
                // An element's group comes from the location. Failing that, it comes from the
                // entry when the entry wraps a group.
                case IElement element:
                    var multiGroup = location[typeof(IGroup)] as IGroup;
                    // An entry that wraps something other than a group leaves multiGroup null.
                    if (multiGroup == null && referenceEntry != null)
                    {
                        multiGroup = referenceEntry.Entry as IGroup;
                    }
                    
                    // Without a group no path is built, and the hierarchy holds only the element.
                    if (multiGroup != null)
                    {
                        if (referenceEntry == null)
                        {
                            if (OnlyEntries)
                            {
                                GetPathViaEntries(element, multiGroup, hierarchy);
                            }
                            else
                            {
                                GetPath(element, multiGroup, hierarchy);
                            }
                        }
                        else if (!OnlyEntries)
                        {
                            GetPath(element, multiGroup, hierarchy);
                        }
                        else
                        {
                            GetPath(element, multiGroup, hierarchy, referenceEntry);
                        }
                    }
                    break;
                // Document catalogs get their reference path in every mode.
                case IDocumentCatalog documentCatalog:
                    GetPath(documentCatalog, hierarchy);
                    break;
                // Document groups follow the same three-way choice as groups.
                case IDocumentGroup documentGroup when referenceEntry == null:
                    if (OnlyEntries)
                    {
                        GetPathViaEntries(documentGroup, hierarchy);
                    }
                    else
                    {
                        GetPath(documentGroup, hierarchy);
                    }
                    break;
                case IDocumentGroup documentGroup:
                    if (!OnlyEntries)
                    {
                        GetPath(documentGroup, hierarchy);
                        break;
                    }
                    GetPath(documentGroup, hierarchy, referenceEntry);
                    break;
                // A document needs its parent document group, taken from the location or from an
                // entry that wraps a document group. Without one, only the document is added.
                case IDocument document:
                    var parentGroup = location[typeof(IDocumentGroup)] as IDocumentGroup;
                    if (parentGroup == null && referenceEntry != null)
                    {
                        parentGroup = referenceEntry.Entry as IDocumentGroup;
                    }

                    if (parentGroup != null)
                    {
                        if (referenceEntry == null)
                        {
                            if (OnlyEntries)
                            {
                                GetPathViaEntries(document, parentGroup, hierarchy);
                            }
                            else
                            {
                                GetPath(document, parentGroup, hierarchy);
                            }
                        }
                        else if (!OnlyEntries)
                        {
                            GetPath(document, parentGroup, hierarchy);
                        }
                        else
                        {
                            GetPath(document, parentGroup, hierarchy, referenceEntry);
                        }
                    }
                    
                    break;
                // A file needs both its document group and its document in the location. The
                // result is [group path, group, document, file].
                case IFile _:
                    var fileGroup = location[typeof(IDocumentGroup)] as IDocumentGroup;
                    if (fileGroup != null)
                    {
                        var fileDocument = location[typeof(IDocument)] as IDocument;
                        if (fileDocument != null)
                        {
                            GetPath(fileGroup, hierarchy);
                            hierarchy.Add(fileGroup);
                            hierarchy.Add(fileDocument);
                        }
                    }
                    break;
                // An entry's path is its reference, and the entry is appended below.
                case IReferenceEntryItem referenceEntryItem:
                    GetPath(referenceEntryItem, hierarchy);
                    break;
                // Viewpoint objects get a path only when ViewpointCatalog is set. Otherwise the
                // hierarchy holds just the object.
                case IViewpointCatalog viewpointCatalog:
                    if (ViewpointCatalog)
                    {
                        GetPath(viewpointCatalog, hierarchy);
                    }
                    break;
                case IViewpointGroup viewpointGroup:
                    if (ViewpointCatalog)
                    {
                        GetPath(viewpointGroup, hierarchy);
                    }
                    break;
                // Viewpoints also need the Viewpoints flag, which matches how
                // SubscribeChildrenForViewpointGroup shows them.
                case IViewpoint viewpoint:
                    if (ViewpointCatalog && Viewpoints)
                    {
                        GetPath(viewpoint, hierarchy);
                    }
                    break;
            }
            
            // Every case ends here, so the located object is always the last item, even when no
            // ancestors were found.
            hierarchy.Add(locatableObject);
        }

        /// <inheritdoc />
        protected override void PrepareLocation(TreeElement element, Location location)
        {
            // Stores the objects that AddHierarchy later reads from the location by type. These
            // come from parents in the tree rather than from the object itself.
            var innerObject = element.InnerObject;
            // An element's parent node is expected to hold its group. If the parent holds
            // something else, the cast gives null.
            if (innerObject is IElement)
            {
                var multiGroup = element.Parent.InnerObject as IGroup;
                location.AddContent(multiGroup);
            }
            
            if (innerObject is IDocument)
            {
                var group = element.Parent.InnerObject as IDocumentGroup;
                location.AddContent(group);
            }

            // A file's document is its parent node, and its document group is the grandparent.
            if (innerObject is IFile)
            {
                var document = element.Parent.InnerObject as IDocument;
                var group = element.Parent.Parent.InnerObject as IDocumentGroup;
                location.AddContent(document);
                location.AddContent(group);
            }
            
            // Multi-cataloged items also carry their owner group and the owner of the group
            // property.
            if (innerObject is IMultiCatalogedItem item)
            {
                location.AddContent(item.OwnerGroup);
                location.AddContent((ILocateableApiObject)item.GroupPropertyOwner);
            }
            
            // An entry node does not record an entry ancestor. Any other node records the first
            // element in AllParents that wraps an entry.
            if (!(element.InnerObject is IReferenceEntryItem))
            {
                // This stored entry is the referenceEntry that AddHierarchy uses to choose the
                // path through entries.
                var parent = element.AllParents.FirstOrDefault(treeElement => treeElement.InnerObject is IReferenceEntryItem);
                if (parent != null)
                {
                    location.AddContent(parent.InnerObject as ILocateableApiObject);
                }
            }
        }
    }
}
