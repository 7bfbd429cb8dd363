/*
 * Builds a tree showing the links of the property owners collected from the given scopes. The
 * constructor gathers the owners and groups their links by definition end, optionally filtered.
 * For each link it then collects the items on the far side along with their groups, parent groups,
 * catalogs and references into per-end sets, which the filter and iterator read through the
 * internal dictionaries. These sets are filled once, in the constructor. The AsListView option
 * changes which items count as linked and whether children are subscribed at all.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;

    /// <summary>
    /// Дерево элементов отображения связей элемента <see cref="ILinkable"/>.
    /// </summary>
    public class ElementLinksTree : PropertiesModelTree
    {
        private readonly IPropertiesModelRegistry _modelRegistry;

        /// <summary>
        /// Null or empty means no filtering; see _needFilterByLinkDefinitionEnds.
        /// </summary>
        private readonly HashSet<ILinkDefinitionEnd> _filterLinkDefinitionEnds;

        private readonly bool _needFilterByLinkDefinitionEnds;

        /// <summary>
        /// Created on first access to Iterator and reused afterwards.
        /// </summary>
        private ElementLinksTreeIterator _iterator;

        private readonly List<IPropertyOwnerScope> _propertyOwnerScopes;

        /// <summary>
        /// Доступные для выбора объекты, владеющие свойствами.
        /// </summary>
        internal readonly List<IPropertyOwner> AvailableRootPropertyOwners = new List<IPropertyOwner>();

        /// <summary>
        /// Ссылки по концам свзяей.
        /// </summary>
        internal readonly Dictionary<ILinkDefinitionEnd, ISet<ILink>> AvailableLinks = new Dictionary<ILinkDefinitionEnd, ISet<ILink>>();

        /// <summary>
        /// Доступные справочники.
        /// </summary>
        internal readonly Dictionary<ILinkDefinitionEnd, ISet<IReference>> AvailableReferences = new Dictionary<ILinkDefinitionEnd, ISet<IReference>>();

        /// <summary>
        /// Доступные каталоги справочников.
        /// </summary>
        internal readonly Dictionary<ILinkDefinitionEnd, ISet<ICatalog>> AvailableCatalogs = new Dictionary<ILinkDefinitionEnd, ISet<ICatalog>>();

        /// <summary>
        /// Доступные группы справочников.
        /// </summary>
        internal readonly Dictionary<ILinkDefinitionEnd, ISet<IGroup>> AvailableGroups = new Dictionary<ILinkDefinitionEnd, ISet<IGroup>>();

        /// <summary>
        /// Доступные связываемые объекты.
        /// </summary>
        internal readonly Dictionary<ILinkDefinitionEnd, ISet<ILinkable>> AvailableLinkableItems = new Dictionary<ILinkDefinitionEnd, ISet<ILinkable>>();

        public ElementLinksTree(
            IPropertiesModelRegistry modelRegistry,
            ISubscriptionsManager subscriptionsManager,
            IEnumerable<IPropertyOwnerScope> propertyOwnerScopes,
            IEnumerable<ILinkDefinitionEnd> filterLinkDefinitionEnds,
            CoreElementLinksTreeOptions options)
            : base(modelRegistry, subscriptionsManager, modelRegistry.StandardReferencesPackageRegistry.AllStandardReferences, modelRegistry.CommonModelRegistry.ObjectIdGenerator, nameof(ElementLinksTree))
        {
            this._modelRegistry = modelRegistry;
            // Converting to a HashSet drops duplicate ends; a null argument stays null.
            this._filterLinkDefinitionEnds = filterLinkDefinitionEnds?.ToHashSet();
            this._needFilterByLinkDefinitionEnds = this._filterLinkDefinitionEnds != null && this._filterLinkDefinitionEnds.Count != 0;
            // Options must be set before DetectContent, because GetLinkTuples reads the AsListView
            // flag.
            this.Options = options;
            // propertyOwnerScopes must not be null; ToList throws on null.
            this._propertyOwnerScopes = propertyOwnerScopes.ToList();

            DetectContent();
            // Created after DetectContent so that the filter sees the filled dictionaries.
            CoreFilter = new ElementLinksTreeFilter(modelRegistry, this);
        }

        private void DetectContent()
        {
            // One cache object is shared by all scopes during enumeration.
            ScopeTemporaryCacheInformation cacheInformation = new ScopeTemporaryCacheInformation();
            foreach (IPropertyOwnerScope scope in this._propertyOwnerScopes)
            {
                // Owners from every scope are appended, so an owner returned by two scopes appears
                // twice in the list.
                AvailableRootPropertyOwners.AddRange(scope.GetEnumerable<IPropertyOwner>(cacheInformation));
            }

            foreach (IPropertyOwner inner in AvailableRootPropertyOwners)
            {
                // Owners that are not ILinkable add no links.
                if (inner is ILinkable linkable)
                {
                    foreach (var link in linkable.Links)
                    {
                        ILinkDefinitionEnd linkDefinitionEnd = link.LinkDefinitionEnd;
                        // Without a filter every end is kept; with one, only links whose end is in
                        // the filter set are kept.
                        if (!_needFilterByLinkDefinitionEnds || this._filterLinkDefinitionEnds.Contains(linkDefinitionEnd))
                        {
                            if (!this.AvailableLinks.TryGetValue(linkDefinitionEnd, out var refs))
                            {
                                refs = new HashSet<ILink>();
                                AvailableLinks.Add(linkDefinitionEnd, refs);
                            }

                            // Each set is keyed by end, and a link seen twice through duplicated
                            // owners is stored only once.
                            refs.Add(link);
                        }
                    }
                }
            }

            foreach (KeyValuePair<ILinkDefinitionEnd, ISet<ILink>> pair in AvailableLinks)
            {
                ILinkDefinitionEnd end = pair.Key;
                foreach (var link in pair.Value)
                {
                    // Resolves the items on the far side of this link, or its direct linked items
                    // in list-view mode.
                    var items = GetLinkTuples(link);
                    foreach (var item in items)
                    {
                        // Each item's owner group leads to its catalog and then to that catalog's
                        // reference, and all three are recorded under the link's end.
                        IGroup group = item.OwnerGroup;
                        ICatalog catalog = group.ParentCatalog;
                        IReference reference = catalog.Reference;
                        // The group together with all its ancestors, so for a group G under P
                        // under R the end's group set gains R, P and G.
                        IEnumerable<IGroup> groupWithParents = group.AllParentNodes.Cast<IGroup>().Union(new[] { group });

                        if (!AvailableReferences.TryGetValue(end, out var refs))
                        {
                            refs = new HashSet<IReference>();
                            AvailableReferences.Add(end, refs);
                        }

                        refs.Add(reference);

                        if (!AvailableCatalogs.TryGetValue(end, out var catalogs))
                        {
                            catalogs = new HashSet<ICatalog>();
                            AvailableCatalogs.Add(end, catalogs);
                        }

                        catalogs.Add(catalog);

                        if (!AvailableGroups.TryGetValue(end, out var groups))
                        {
                            groups = new HashSet<IGroup>();
                            AvailableGroups.Add(end, groups);
                        }

                        foreach (var g in groupWithParents)
                        {
                            groups.Add(g);
                        }

                        if (!AvailableLinkableItems.TryGetValue(end, out var linkableItems))
                        {
                            linkableItems = new HashSet<ILinkable>();
                            AvailableLinkableItems.Add(end, linkableItems);
                        }

                        linkableItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// In list-view mode the link's own linked items are returned. Otherwise, for each linked
        /// item the link on the opposite end is found, then the instance joining the two links, and
        /// the item on the far side of that instance is returned.
        /// </summary>
        private IEnumerable<ILinkable> GetLinkTuples(ILink link)
        {
            if(Options.HasFlag(CoreElementLinksTreeOptions.AsListView))
            {
                return link.LinkedItems;
            }

            List<ILinkable> linkables = new List<ILinkable>();
            // When this link's end is the source, the instance is taken through GetRoleDstLink and
            // its DestinationLinkableItem is used; otherwise GetRoleSrcLink and
            // SourceLinkableItem.
            bool isSrc = link.LinkDefinitionEnd.IsSource;
            ILinkDefinitionEnd opposite = link.LinkDefinitionEnd.OtherEnd;
            foreach (ILinkable linkable in link.LinkedItems)
            {
                var oppositeLink = linkable.GetRoleLinkDefEnd(opposite);
                ILinkInstance instance = isSrc ? link.GetRoleDstLink(oppositeLink) : link.GetRoleSrcLink(oppositeLink);
                ILinkable finalLinkable = isSrc ? instance.DestinationLinkableItem : instance.SourceLinkableItem;
                linkables.Add(finalLinkable);
            }

            return linkables;
        }

        /// <summary>
        /// Опции дерева связей.
        /// </summary>
        public CoreElementLinksTreeOptions Options { get; set; }

        /// <inheritdoc />
        public override CoreVirtualTreeFilter CoreFilter { get; }

        /// <inheritdoc />
        public override ITreeIterator Iterator => this._iterator ?? (this._iterator = new ElementLinksTreeIterator(_modelRegistry, this));

        /// <inheritdoc />
        public override string GetDisplayValue(object @object)
        {
            // Link definition ends are shown by their FullName; all other objects use the base
            // display value.
            if (@object is ILinkDefinitionEnd linkDefinitionEnd)
            {
                return linkDefinitionEnd.FullName;
            }

            return base.GetDisplayValue(@object);
        }

        /// <inheritdoc />
        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            // Child subscriptions are made only in list-view mode; in tree mode nothing is
            // subscribed here.
            if(!Options.HasFlag(CoreElementLinksTreeOptions.AsListView))
            {
                return;
            }

            if (innerObject is IElement element1)
            {
                // For the root, both its links and every link's linked items are subscribed. The
                // cast assumes the root is ILinkable and throws InvalidCastException otherwise.
                if (object.Equals(element1, Root))
                {
                    ILinkable linkable = (ILinkable)element1;
                    element.SubscribeChildren(linkable.Links);
                    foreach (var link in linkable.Links)
                    {
                        element.SubscribeChildren(link.LinkedItems);
                    }
                }
            }
            else if (innerObject is ILink link)
            {
                // A link node subscribes to its linked items, which appear as its children in list
                // view.
                element.SubscribeChildren(link.LinkedItems);
            }
        }
    }
}
