/*
 * Narrows the link definition tree to the ends reachable from a given set of property owner
 * scopes. It first gathers the property owners the scopes yield. It maps each end found in those
 * owners' link scopes to the owners that carry it. It keeps the opposite end of every end whose
 * final scope contains any of those owners. Finally it collects the definition groups owning those
 * ends, plus all their ancestor groups. The three internal lists are filled only by DetectContent,
 * which the constructor calls; LinkableEndsTreeIterator reads them to answer children and parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{

    [LocationProducerAttribute(Id = "7B01C378-E323-4980-99A2-23DA311B4184")]
    public class LinkableEndsTree : LinkDefClassificationTree
    {

        #region Fields

        private readonly IList<IPropertyOwnerScope> _propertyOwnerScopes;
        private LinkableEndsTreeIterator _iterator;

        /// <summary>
        /// An owner yielded by several scopes appears here more than once; ProcessItems tolerates
        /// this through its per-end sets.
        /// </summary>
        internal readonly List<IPropertyOwner> AvailablePropertyOwners = new List<IPropertyOwner>();
        internal readonly List<ILinkDefinitionEnd> AvailableLinkDefinitionEnds = new List<ILinkDefinitionEnd>();
        internal readonly List<IDefinitionGroup> AvailableNodes = new List<IDefinitionGroup>();

        #endregion

        #region Constructor

        public LinkableEndsTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IEnumerable<IPropertyOwnerScope> propertyOwnerScopes, bool showOnlyLinksWithCompatibilityConditions) :
            base(registry, subscriptionsManager, registry.LinksPackageRegistry.LinkDefCatalog, showOnlyLinksWithCompatibilityConditions, "LinkableEndsTree")
        {
            // A null scopes argument, as GetLocationProducer passes, becomes an empty list, so all
            // three lists stay empty and the catalog gets no children. The base constructor has
            // already set ShowOnlyLinksWithCompatibilityConditions, which ProcessItems reads.
            _propertyOwnerScopes = propertyOwnerScopes?.ToList() ?? new List<IPropertyOwnerScope>();
            DetectContent();
        }

        #endregion

        #region StaticMethods

        public static ILocationProducer GetLocationProducer(object registry)
        {
            var propertyModelRegistry = registry as IPropertiesModelRegistry;
            return propertyModelRegistry == null ? null : new LinkableEndsTree(propertyModelRegistry, null, null, false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This class uses its own iterator field, so this LinkableEndsTreeIterator replaces the
        /// iterator the base constructor built.
        /// </summary>
        public override ITreeIterator Iterator => _iterator ?? (_iterator = new LinkableEndsTreeIterator(this));

        public override CoreVirtualTreeFilter CoreFilter => LinkDefClassificationTreeFilter ?? (LinkDefClassificationTreeFilter = new LinkableEndsTreeFilter(PropertiesModelRegistry, this));
        #endregion

        #region Methods

        private void DetectContent()
        {
            // Owners must be collected before ends are matched against them, and groups are
            // derived from the chosen ends. One ScopeTemporaryCacheInformation serves the scope
            // lookups of both collecting and matching.
            ClearCollections();
            var scopesCache = new ScopeTemporaryCacheInformation();
            CollectAvailableItems(scopesCache);
            ProcessItems(scopesCache);
            PopulateAvailableNodes();
        }

        private void ClearCollections()
        {
            AvailablePropertyOwners.Clear();
            AvailableLinkDefinitionEnds.Clear();
            AvailableNodes.Clear();
        }

        private void CollectAvailableItems(ScopeTemporaryCacheInformation scopesCache)
        {
            foreach (var propertyOwnerScope in _propertyOwnerScopes)
            {
                var propertyOwners = propertyOwnerScope.GetEnumerable<IPropertyOwner>(scopesCache).ToList();
                AvailablePropertyOwners.AddRange(propertyOwners);
            }
        }

        private void ProcessItems(ScopeTemporaryCacheInformation scopesCache)
        {
            // Distinct keeps one owner from visiting the same end twice, and the HashSet keeps an
            // owner from being stored twice. Example: owner A whose link scopes list E1, E1 and E2
            // gives E1 → {A} and E2 → {A}; owner B also listing E1 then makes E1 → {A, B}.
            var linkDefinitionEndForPropertyOwnersDictionary = new Dictionary<ILinkDefinitionEnd, ISet<IPropertyOwner>>();
            foreach (var availablePropertyOwner in AvailablePropertyOwners)
            {
                var linkDefinitionEndsForPropertyOwner = availablePropertyOwner.Scopes.OfType<ILinkScope>().SelectMany(item => item.LinkDefinitionEnds);

                // With the compatibility option on, ends whose link definition has no comparing
                // conditions are dropped before mapping.
                foreach (var end in ShowOnlyLinksWithCompatibilityConditions 
                             ? linkDefinitionEndsForPropertyOwner.Where(end => end.Definition.ComparingConditionDefinitions.Any()).Distinct()
                                 : linkDefinitionEndsForPropertyOwner.Distinct())
                {
                    if (!linkDefinitionEndForPropertyOwnersDictionary.TryGetValue(end, out var propertyOwners))
                    {
                        propertyOwners = new HashSet<IPropertyOwner>();
                        linkDefinitionEndForPropertyOwnersDictionary[end] = propertyOwners;
                    }

                    propertyOwners.Add(availablePropertyOwner);
                }
            }

            PopulateAvailableLinkDefinitionEnds(scopesCache, linkDefinitionEndForPropertyOwnersDictionary);
        }

        private void PopulateAvailableLinkDefinitionEnds<T>(ScopeTemporaryCacheInformation scopesCache, IDictionary<ILinkDefinitionEnd, ISet<T>> linkDefinitionEndForPropertyOwnersDictionary) where T : IPropertyOwner
        {
            foreach (var pair in linkDefinitionEndForPropertyOwnersDictionary)
            {
                var linkDefinitionEnd = pair.Key;
                // Each owner is wrapped as a scope item so the end's FinalScope can test the whole
                // set at once. When any of them is contained, the opposite end is recorded, not
                // the end itself.
                var scopeItems = pair.Value.Select(propertyOwner => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(propertyOwner, PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator)).ToList();
                var result = linkDefinitionEnd.FinalScope.Contains(scopeItems, scopesCache);
                if (result.Any())
                {
                    AvailableLinkDefinitionEnds.Add(linkDefinitionEnd.OtherEnd);
                }
            }
        }

        private void PopulateAvailableNodes()
        {
            var availableLinkDefinitions = new List<ILinkDefinition>();
            // Example: two available ends of link definition D, owned by group G whose parent node
            // is group P, give definitions {D}, owner groups {G} and finally AvailableNodes {G,
            // P}. Parent nodes that are not IDefinitionGroup are skipped.
            availableLinkDefinitions.AddRange(AvailableLinkDefinitionEnds.Select(item => item.Definition).Distinct());

            var availableNodes = new List<IDefinitionGroup>();
            availableNodes.AddRange(availableLinkDefinitions.Select(item => item.OwnerGroup).Distinct());
            AvailableNodes.AddRange(availableNodes);
            AvailableNodes.AddRange(availableNodes.SelectMany(item => item.AllParentNodes.OfType<IDefinitionGroup>()).Distinct());
            var newAvailableNodes = new List<IDefinitionGroup>();
            // A group can be added twice, once as an owner group and once as another group's
            // ancestor, or as an ancestor of several groups. The list is rebuilt from its distinct
            // items, keeping first-seen order.
            newAvailableNodes.AddRange(AvailableNodes.Distinct());
            AvailableNodes.Clear();
            AvailableNodes.AddRange(newAvailableNodes);
        }

        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            // Elements subscribe the tree element to their Scopes collection instead of using the
            // base subscription.
            if (innerObject is IElement ownerElement)
            {
                element.SubscribeChildren(ownerElement.Scopes);
            }
            else
            {
                base.SubscribeChildren(element, innerObject);
            }
        }

        #endregion
    }
}
