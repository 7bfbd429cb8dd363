/*
 * Builds the tree view of definition catalogs. A catalog node's children are its root groups, and
 * a group's children are its child groups followed by its definitions. Groups and cataloged
 * definitions are labelled by their Name, and other objects are left to the base tree.
 * AddHierarchy turns a location into the path of objects from the tree's root down to the located
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView
{
    public abstract class DefinitionsTree : PropertiesModelTree
    {
        public bool Definitions => true;

        protected DefinitionsTree(IPropertiesModelRegistry propertiesModelRegistry, ISubscriptionsManager subscriptionsManager,
                                  IIdentificable root, IObjectIdGenerator objectIdGenerator, string className)
            : base(propertiesModelRegistry, subscriptionsManager, root, objectIdGenerator, className)
        {
        }

        /// <summary>
        /// Objects of any other type get no children subscribed here.
        /// </summary>
        protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
        {
            if (innerObject is IDefinitionCatalog definitionCatalog)
            {
                element.SubscribeChildren(definitionCatalog.RootNodes);
            }
            else if (innerObject is IDefinitionGroup definitionCatalogSection)
            {
                element.SubscribeChildren(new IPublisher[] { definitionCatalogSection.ChildNodes, definitionCatalogSection.Definitions});
            }
        }

        public override void SubscribeDisplayValue(TreeElement element)
        {
            var baseObject = element.InnerObject;
            switch (baseObject)
            {
                case IDefinitionGroup definitionCatalogSection:
                    element.SubscribeDisplayValue(new MemberProxy(definitionCatalogSection, nameof(definitionCatalogSection.Name)));
                    break;
                case ICatalogedDefinition definition:
                    element.SubscribeDisplayValue(new MemberProxy(definition, nameof(definition.Name)));
                    break;
                default:
                    base.SubscribeDisplayValue(element);
                    break;
            }
        }

        /// <summary>
        /// After the base entries, this adds the catalog and then the parent groups in the reverse
        /// of AllParentNodes order. For a definition it also adds the owner group, and finally the
        /// object itself. For example, a definition d in group G, whose AllParentNodes is [P, T],
        /// in catalog C, gives a path ending C, T, P, G, d.
        /// </summary>
        protected override void AddHierarchy(Location location, List<IIdentificable> hierarchy)
        {
            base.AddHierarchy(location, hierarchy);
            var innerObject = location.BaseObject;
            switch (innerObject)
            {
                case IDefinitionGroup definitionCatalogSection:
                    hierarchy.Add(definitionCatalogSection.DefinitionCatalog);
                    hierarchy.AddRange(definitionCatalogSection.AllParentNodes.Reverse());
                    break;
                case ICatalogedDefinition definition:
                    hierarchy.Add(definition.OwnerGroup.DefinitionCatalog);
                    hierarchy.AddRange(definition.OwnerGroup.AllParentNodes.Reverse());
                    hierarchy.Add(definition.OwnerGroup);
                    break;
            }
            hierarchy.Add(innerObject);
        }
    }
}
