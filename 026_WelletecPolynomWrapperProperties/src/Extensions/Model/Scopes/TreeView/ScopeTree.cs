/*
 * Builds a tree view of scopes whose top-level content depends on the chosen kind: nothing, the
 * managed scopes, the root concepts, or the standard references with their catalogs, entries and
 * document and viewpoint catalogs. Option flags decide whether references show catalogs, whether
 * catalogs show root nodes, and whether concepts and groups show their member items.
 * SubscribeChildren subscribes a tree element to publishers chosen by its inner object.
 * AddHierarchy turns a location into the chain of objects that leads from a run-time class down to
 * the located object. The scopes manager and the iterator are created on first use and then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
    [LocationProducer(Id = "465ED78F-9BD4-4AB2-926C-77398514C5ED")]
    public class ScopeTree : PropertiesModelTree
    {
        /// <summary>
        /// Created on the first read of Iterator and kept afterwards.
        /// </summary>
        private ScopesTreeIterator _iterator;
        /// <summary>
        /// Created on the first read of Manager, and the constructor reads Manager, so it exists
        /// from construction on.
        /// </summary>
        private ManagedScopesManager _manager;

        private readonly IPropertiesModelRegistry _modelRegistry;

        public ScopeTree(IPropertiesModelRegistry modelRegistry, ISubscriptionsManager subscriptionsManager, ScopesTreeViewKind kind, ScopesTreeViewOptions options)
            : base(modelRegistry, subscriptionsManager, null, modelRegistry.CommonModelRegistry.ObjectIdGenerator, "ScopeTree")
        {
            _modelRegistry = modelRegistry;
            Kind = kind;
            // The enum's zero value gets Catalogs and CatalogNodes added to the given options, and
            // any other kind keeps the options exactly as passed. For example, the zero kind with
            // ScopeMembers ends up with Catalogs, CatalogNodes and ScopeMembers.
            Options = kind != default(ScopesTreeViewKind) ? options : ScopesTreeViewOptions.Catalogs | ScopesTreeViewOptions.CatalogNodes | options;
            // The root is subscribed to the managed scopes manager whatever the kind, and reading
            // Manager here creates it.
            RootNode.SubscribeChildren(Manager);
            CoreFilter = new ScopesTreeFilter(modelRegistry, this);
        }

        public static ILocationProducer GetLocationProducer(object registry)
        {
            IPropertiesModelRegistry modelRegistry = registry as IPropertiesModelRegistry;
            // Anything that is not a properties model registry yields null. Otherwise the result
            // is a References tree with default options and no subscriptions manager.
            return modelRegistry == null ? null : new ScopeTree(modelRegistry, null, ScopesTreeViewKind.References, ScopesTreeViewOptions.Default);
        }

        public ScopesTreeViewOptions Options { get; private set; }

        public ScopesTreeViewKind Kind { get; }

        /// <summary>
        /// Each of these three flags reads its own bit of Options and writes it through SetOption.
        /// </summary>
        public bool Catalogs
        {
            get { return Options.HasFlag(ScopesTreeViewOptions.Catalogs); }
            set { SetOption(ScopesTreeViewOptions.Catalogs, value); }
        }

        public bool CatalogNodes
        {
            get { return Options.HasFlag(ScopesTreeViewOptions.CatalogNodes); }
            set { SetOption(ScopesTreeViewOptions.CatalogNodes, value); }
        }

        public bool ScopeMembers
        {
            get { return Options.HasFlag(ScopesTreeViewOptions.ScopeMembers); }
            set { SetOption(ScopesTreeViewOptions.ScopeMembers, value); }
        }

        public ManagedScopesManager Manager
        {
            get { return _manager ?? (_manager = new ManagedScopesManager(SubscriptionsManager)); }
        }

        public override ITreeIterator Iterator
        {
            get { return _iterator ?? (_iterator = new ScopesTreeIterator(this, _modelRegistry)); }
        }

        public override CoreVirtualTreeFilter CoreFilter { get; }


        private void SetOption(ScopesTreeViewOptions option, bool value)
        {
            // Setting a flag that is already set leaves Options unchanged.
            if (value)
            {
                Options |= option;
                return;
            }

            // Clearing goes through uint, so the complement is taken on the underlying number. For
            // example, Catalogs|CatalogNodes with option Catalogs leaves only CatalogNodes.
            Options = (ScopesTreeViewOptions)((uint)Options & ~(uint)option);
        }

        public override string GetDisplayValue(object @object)
        {
            // A null object is given the name of the tree's own kind, taken from the scopes
            // registry.
            if (@object == null)
                return _modelRegistry.ScopesPackageRegistry.GetScopeName(Kind);

            // Reflected run-time classes show their class description, while other classifiers and
            // objects fall through to the base.
            if (@object is IRunTimeClassifierReflection rtc && rtc.RunTimeClassifier is IRunTimeClass rtClass)
                return rtClass.ClassDescription;

            return base.GetDisplayValue(@object);
        }

        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            // A null inner object gets the top-level content chosen by Kind.
            if (innerObject == null)
            {
                switch (Kind)
                {
                    // NamedScopes subscribes nothing here.
                    case ScopesTreeViewKind.NamedScopes:
                        break;
                    case ScopesTreeViewKind.ManagedScopes:
                        element.SubscribeChildren(Manager);
                        break;
                    case ScopesTreeViewKind.Concepts:
                        element.SubscribeChildren(_modelRegistry.ConceptsPackageRegistry.ConceptManager.RootConcepts);
                        break;
                    case ScopesTreeViewKind.References:
                        var stdRefs = _modelRegistry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;
                        var list = new List<IPublisher> { stdRefs };
                        // The list is created once, outside the loop, and gathers the publishers
                        // of every standard reference, starting with the collection itself; it is
                        // subscribed once after the loop, even when there are no references.
                        foreach (var item in stdRefs)
                        {
                            // Each reference adds, in this order, its catalogs collection and each
                            // catalog, its entry-item collection and each non-null entry, proxies
                            // for its DocumentCatalog and ViewpointCatalog members, and then those
                            // two catalogs when they are set.
                            list.Add(item.Catalogs);
                            list.AddRange(item.Catalogs);
                            list.Add(item.ReferenceEntryItemData);
                            list.AddRange(item.ReferenceEntryItemData.Select(referenceEntry => referenceEntry.Entry).Where(publisher => publisher != null));
                            // The proxies are added whether or not the catalogs are set, while the
                            // catalogs themselves are added only when non-null.
                            list.Add(new MemberProxy(item, nameof(item.DocumentCatalog)));
                            list.Add(new MemberProxy(item, nameof(item.ViewpointCatalog)));
                            if (item.DocumentCatalog != null)
                                list.Add(item.DocumentCatalog);
                            if (item.ViewpointCatalog != null)
                                list.Add(item.ViewpointCatalog);
                        }

                        element.SubscribeChildren(list);
                        break;
                    default:
                        // A kind outside the four listed values throws.
                        throw new ArgumentOutOfRangeException();
                }

                return;
            }

            // Reflected run-time classifiers list the managed scopes under them.
            if (innerObject is IRunTimeClassifierReflection)
            {
                element.SubscribeChildren(Manager);
                return;
            }

            if (innerObject is IConcept concept)
            {
                // The ScopeMembers flag is passed along to the concept subscription.
                ConceptClassificationTree.SubscribeConceptChildren(element, concept, ScopeMembers);
            }
            else if (innerObject is IReference reference)
            {
                // Without the Catalogs flag the reference is still subscribed, but to an empty
                // list.
                var list = new List<IPublisher>();

                if (Catalogs)
                    list.Add(reference.Catalogs);

                element.SubscribeChildren(list);
            }
            else if (innerObject is ICatalog catalog)
            {
                // Without CatalogNodes, no subscription call is made for the catalog at all.
                if (CatalogNodes)
                    element.SubscribeChildren(catalog.RootNodes);
            }
            else if (innerObject is IGroup group)
            {
                // Every group is cast to IMultiGroup, so a group that is not one throws
                // InvalidCastException. Child groups are always listed, and ordered items only
                // when ScopeMembers is set.
                var list = new List<IPublisher> { ((IMultiGroup)group).FilteredGroups };

                if (ScopeMembers)
                {
                    list.Add(((IMultiGroup)group).FilteredItemsOrdered);
                }

                element.SubscribeChildren(list);
            }
            else if (innerObject is IReferenceEntryItem referenceEntryItem)
            {
                // Reference entry items show no children of their own and take those of their
                // entry instead. An item with no entry shows no children.
                if (referenceEntryItem.Entry != null)
                    SubscribeChildren(element, referenceEntryItem.Entry);
            }
        }

        private TreeElement GetScopeElement(TreeElement element)
        {
            // Returns the last entry of AllParents whose inner object is a link scope, or the
            // element itself when there is none.
            return element.AllParents.LastOrDefault(item => item.InnerObject is ILinkScope) ?? element;
        }

        private TreeElement GetScopeTypeElement(TreeElement element)
        {
            // Returns null when no parent holds a reflected run-time classifier.
            return element.AllParents.LastOrDefault(item => item.InnerObject is IRunTimeClassifierReflection);
        }

        private ScopeType GetScopeType(TreeElement element)
        {
            var type = ScopeType.None;
            var typeTreeElement = GetScopeTypeElement(element);

            if (typeTreeElement != null)
            {
                // Matches with Equals against the catalog, group and concept data classes, in that
                // order. Any other object, or a missing type element, leaves the result at None.
                if (Equals(typeTreeElement.InnerObject, CatalogData.RunTimeClass()))
                    type = ScopeType.ReferenceCatalog;
                else if (Equals(typeTreeElement.InnerObject, GroupData.RunTimeClass()))
                    type = ScopeType.ReferenceCatalogNode;
                else if (Equals(typeTreeElement.InnerObject, ConceptData.RunTimeClass()))
                    type = ScopeType.Concept;
            }

            return type;
        }

        private ScopeType GetScopeType(Location location)
        {
            // The location's reflected classifier wins, and only when it is missing is the link
            // scope's type info used.
            var runtimeClass = (location[typeof(IRunTimeClassifierReflection)] as IRunTimeClassifierReflection)?.RunTimeClassifier;
            if (runtimeClass == null)
            {
                if (location[typeof(ILinkScope)] is ILinkScope scope)
                {
                    runtimeClass = scope.Data.TypeInfo;
                }
            }

            var type = ScopeType.None;
            if (runtimeClass != null)
            {
                // Compared with ==, in the order catalog, group, concept. A class matching none of
                // them, or a location with neither entry, yields None.
                if (runtimeClass == CatalogData.RunTimeClass())
                    type = ScopeType.ReferenceCatalog;
                else if (runtimeClass == GroupData.RunTimeClass())
                    type = ScopeType.ReferenceCatalogNode;
                else if (runtimeClass == ConceptData.RunTimeClass())
                    type = ScopeType.Concept;
            }

            return type;
        }

        protected override void AddHierarchy(Location location, List<IIdentificable> hierarchy)
        {
            // The base entries come first and the type-specific path follows. The located object
            // itself is appended last in every case, including None.
            base.AddHierarchy(location, hierarchy);

            var baseObject = location.BaseObject;
            var type = GetScopeType(location);

            switch (type)
            {
                case ScopeType.Concept:
                    // For a concept C whose AllSuperConcepts yields B and then A, the entries are
                    // the concept class, A, B and finally C.
                    if (baseObject is IConcept conceptBase)
                    {
                        hierarchy.Add(ConceptData.RunTimeClass());
                        hierarchy.AddRange(conceptBase.AllSuperConcepts.Reverse());
                    }
                    else if (baseObject is IElement)
                    {
                        // An element needs an IConcept in the location, because a null there makes
                        // the next line throw. Here the owner's own type info is used rather than
                        // the concept data class.
                        var elementOwner = (IConcept)location[typeof(IConcept)];
                        hierarchy.Add(elementOwner.Data.TypeInfo);
                        hierarchy.AddRange(elementOwner.AllSuperConcepts.Reverse());
                        hierarchy.Add(elementOwner);
                    }
                    break;
                case ScopeType.ReferenceCatalogNode:
                    if (baseObject is IGroup groupBase)
                    {
                        // For a group, the entries are the group data class, its parent nodes in
                        // reversed order, and then the group itself.
                        hierarchy.Add(GroupData.RunTimeClass());
                        hierarchy.AddRange(groupBase.AllParentNodes.Reverse());
                    }
                    else if (baseObject is IElement)
                    {
                        // As with concepts, an element needs an owning group in the location, and
                        // a missing one throws on the next lines.
                        var elementOwner = (IGroup)location[typeof(IGroup)];
                        hierarchy.Add(GroupData.RunTimeClass());
                        hierarchy.AddRange(elementOwner.AllParentNodes.Reverse());
                        hierarchy.Add(elementOwner);
                    }
                    break;
                case ScopeType.ReferenceCatalog:
                    if (baseObject is ICatalog catalogBase)
                    {
                        // A catalog gets only its type info placed before it.
                        hierarchy.Add(catalogBase.Data.TypeInfo);
                    }
                    else if (baseObject is IGroup catalogGroupBase)
                    {
                        // A group is placed under its parent catalog's type info and the catalog,
                        // followed by its parent nodes in reversed order.
                        hierarchy.Add(catalogGroupBase.ParentCatalog.Data.TypeInfo);
                        hierarchy.Add(catalogGroupBase.ParentCatalog);
                        hierarchy.AddRange(catalogGroupBase.AllParentNodes.Reverse());
                    }
                    else if (baseObject is IElement)
                    {
                        // Unlike the concept and group cases, an element without an owning group
                        // is tolerated, and only the element itself is appended.
                        var elementOwner = location[typeof(IGroup)] as IGroup;
                        if (elementOwner != null)
                        {
                            hierarchy.Add(elementOwner.ParentCatalog.Data.TypeInfo);
                            hierarchy.Add(elementOwner.ParentCatalog);
                            hierarchy.AddRange(elementOwner.AllParentNodes.Reverse());
                            hierarchy.Add(elementOwner);
                        }
                    }
                    break;
            }

            hierarchy.Add(baseObject);
        }
    }
}
