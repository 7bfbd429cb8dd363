/*
 * Builds a virtual tree of link definitions under a definitions catalog and decides which link
 * definitions, ends and definition groups are visible. Two settings drive visibility.
 * HideMultiplicity hides ends whose multiplicity is among its flags.
 * ShowOnlyLinksWithCompatibilityConditions hides link definitions that have no comparing
 * conditions. A group stays visible only while some link definition inside it passes both checks.
 * Link definition ends get their own location path, display text and display subscription, all
 * based on FullName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{
    [LocationProducerAttribute(Id = "0F1803BB-AABC-429F-8922-2F102E4C0EAB")]
    public class LinkDefClassificationTree : DefinitionsTree
    {


        #region Fields
        protected readonly IPropertiesModelRegistry PropertiesModelRegistry;
        private ITreeIterator _treeIterator;
        protected LinkDefClassificationTreeFilter LinkDefClassificationTreeFilter;

        #endregion
        #region Constructor
        public LinkDefClassificationTree(IPropertiesModelRegistry modelRegistry, ISubscriptionsManager subscriptionsManager, IIdentificable root, bool showOnlyLinksWithCompatibilityConditions = false, string className = null) :
            base(modelRegistry, subscriptionsManager, root, modelRegistry.CommonModelRegistry.ObjectIdGenerator, className ?? "LinkDefClassificationTree")
        {
            PropertiesModelRegistry = modelRegistry;
            _treeIterator = new LinkDefClassificationTreeIterator(this);
            ShowOnlyLinksWithCompatibilityConditions = showOnlyLinksWithCompatibilityConditions;
        }


        #endregion
        #region StaticMethods

        /// <summary>
        /// Returns null unless registry is an IPropertiesModelRegistry; otherwise it builds a tree
        /// with a null subscriptions manager and a null root.
        /// </summary>
        public static ILocationProducer GetLocationProducer(object registry)
        {
            var propertyModelRegistry = registry as IPropertiesModelRegistry;
            return propertyModelRegistry == null ? null : new LinkDefClassificationTree(propertyModelRegistry, null, null);
        }

        #endregion

        #region Properties
        public bool ShowOnlyLinksWithCompatibilityConditions { get; set; }

        public bool ShowLinkDefinitionEnds { get; set; }
        public LinkDefinitionEndMultiplicity HideMultiplicity { get; set; }

        public override ITreeIterator Iterator => _treeIterator ?? (_treeIterator = new LinkDefClassificationTreeIterator(this));

        /// <summary>
        /// The filter is created on first access and kept in the protected field; a derived tree
        /// can place its own filter type in the same field.
        /// </summary>
        public override CoreVirtualTreeFilter CoreFilter => LinkDefClassificationTreeFilter ?? (LinkDefClassificationTreeFilter = new LinkDefClassificationTreeFilter(PropertiesModelRegistry, this));


        #endregion
        #region Methods

        internal bool IsVisible(ILinkDefinition element)
        {
            var result = true;
            // With a multiplicity filter set, a link definition is hidden when none of its ends is
            // visible, for example when every end's multiplicity is among the hidden flags.
            if (HideMultiplicity != LinkDefinitionEndMultiplicity.None && !element.LinkDefinitionEnds.Any(IsVisible))
                result = false;
            if (ShowOnlyLinksWithCompatibilityConditions && !element.ComparingConditionDefinitions.Any())
                result = false;
            return result;
        }


        internal bool IsVisible(ILinkDefinitionEnd element)
        {
            // None turns hiding off. Otherwise HasFlag is true when all bits of the end's
            // multiplicity are set in HideMultiplicity, so an end whose multiplicity is one of the
            // hidden flags is hidden.
            return HideMultiplicity == LinkDefinitionEndMultiplicity.None || !HideMultiplicity.HasFlag(element.Multiplicity);
        }

        internal bool IsVisible(IDefinitionGroup element)
        {
            // && binds tighter than ||, so with neither setting active every group is visible.
            // Otherwise a group is visible only if some link definition in its AllDefinitions
            // passes IsVisible.
            return HideMultiplicity == LinkDefinitionEndMultiplicity.None && !ShowOnlyLinksWithCompatibilityConditions || element.AllDefinitions.OfType<ILinkDefinition>().Any(IsVisible);
        }
        protected override void AddHierarchy(Location location, List<IIdentificable> hierarchy)
        {
            // The path for an end runs from the owner group's catalog, through the group's parent
            // nodes in reverse of the order AllParentNodes yields them, then the group and the
            // link definition, down to the end.
            if (location.BaseObject is ILinkDefinitionEnd linkDefinitionEnd)
            {
                var linkDefinition = linkDefinitionEnd.Definition;

                hierarchy.Add(linkDefinition.OwnerGroup.DefinitionCatalog);
                hierarchy.AddRange(linkDefinition.OwnerGroup.AllParentNodes.Reverse());
                hierarchy.Add(linkDefinition.OwnerGroup);
                hierarchy.Add(linkDefinitionEnd.Definition);
                hierarchy.Add(linkDefinitionEnd);
            }
            else
            {
                base.AddHierarchy(location, hierarchy);
            }
        }

        public override string GetDisplayValue(object @object)
        {
            if (@object is ILinkDefinitionEnd linkDefinitionEnd)
            {
                return linkDefinitionEnd.FullName;
            }
            return base.GetDisplayValue(@object);
        }

        public override void SubscribeDisplayValue(TreeElement element)
        {
            base.SubscribeDisplayValue(element);
            if (element.InnerObject is ILinkDefinitionEnd linkDefinitionEnd)
            {
                // Ends also subscribe to FullName, the member GetDisplayValue returns for them.
                element.SubscribeDisplayValue(new MemberProxy(linkDefinitionEnd, nameof(ILinkDefinitionEnd.FullName)));
            }
        }
        #endregion
    }

}
