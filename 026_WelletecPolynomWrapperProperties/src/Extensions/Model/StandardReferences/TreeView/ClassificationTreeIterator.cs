/*
 * Supplies the parent and child links of a tree over standard references and their catalogs,
 * groups, elements, documents, files and viewpoints, shaped by flags read from the
 * ClassificationTree given at construction. GetChildren and GetParents dispatch on the runtime
 * interface of a node to one private helper each and append that helper's list to the caller's
 * list. Most child helpers sort by Name and add leaf kinds only when the matching flag is on. The
 * parent helpers read the same flags, so an element gets no parent while Elements is off, just as
 * groups then list no elements. The registry is used only to reach the collection of all standard
 * references and its root node.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

    /// <summary>
    /// Keeps no cache, so every call recomputes its result from the current model and flags.
    /// </summary>
    internal class ClassificationTreeIterator : TreeIterator
    {
        /// <summary>
        /// Read on every call rather than copied, so the helpers always see the tree's current flag
        /// values.
        /// </summary>
        private ClassificationTree vs;

        public ClassificationTreeIterator(ClassificationTree tree, IPropertiesModelRegistry registry)
        {
            this.vs = tree;
            this.Registry = registry;
        }

        protected IPropertiesModelRegistry Registry { get; }

        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            // The first matching pattern wins, so a node implementing both IGroup and ICatalog is
            // expanded as a group. Types not listed here, including files, elements and
            // viewpoints, fall to the default and have no children.
            IList<IIdentificable> result = innerObject switch
            {
                IGroup referenceCatalogNode => this.GetChildrenForGroup(referenceCatalogNode),
                IDocumentGroup documentCatalogNode => this.GetChildrenForDocumentGroup(documentCatalogNode),
                IViewpointGroup viewpointGroup => this.GetChildrenForViewpointGroup(viewpointGroup),
                ICatalog referenceCatalog => this.GetChildrenForCatalog(referenceCatalog),
                IDocumentCatalog documentCatalog => this.GetChildrenForDocumentCatalog(documentCatalog),
                IViewpointCatalog viewpointCatalog => this.GetChildrenForViewpointCatalog(viewpointCatalog),
                IReference standardReference => this.GetChildrenForReference(standardReference),
                IAllStandardReferences => this.GetChildrenForAllStandardReferences(),
                IDocument document => this.GetChildrenForDocument(document),
                _ => new List<IIdentificable>(),
            };
            // Appends without clearing, so anything already in children is kept ahead of the new
            // entries.
            children.AddRange(result);
        }

        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            // Order matters here too: IElement is tested before IMultiCatalogedItem and IGroup
            // before ICatalog. The root returned by GetParentsForReference has no branch, so it
            // gets an empty list and ends the upward walk.
            IList<IIdentificable> result = innerObject switch
            {
                IElement classificationItem => this.GetParentsForElement(classificationItem),
                IDocument document => this.GetParentsForDocument(document),
                IViewpoint viewpoint => this.GetParentsForViewpoint(viewpoint),
                IFile file => this.GetParentsForFile(file),
                IGroup standardReferenceCatalogNode => this.GetParentsForGroup(standardReferenceCatalogNode),
                IDocumentGroup documentGroup => this.GetParentsForDocumentGroup(documentGroup),
                IViewpointGroup viewpointGroup => this.GetParentsForViewpointGroup(viewpointGroup),
                ICatalog catalog => this.GetParentsForCatalog(catalog),
                IDocumentCatalog documentCatalog => this.GetParentsForDocumentCatalog(documentCatalog),
                IViewpointCatalog viewpointCatalog => this.GetParentsForViewpointCatalog(viewpointCatalog),
                IMultiCatalogedItem multiCatalogedItem => this.GetParentsForMultiCatalogedItem(multiCatalogedItem),
                IReference standardReference => this.GetParentsForReference(),
                _ => new List<IIdentificable>(),
            };
            parents.AddRange(result);
        }

        private IList<IIdentificable> GetChildrenForAllStandardReferences()
        {
            var result = new List<IIdentificable>();
            // References are sorted by Name before filtering, so the surviving ones keep that
            // alphabetical order.
            foreach (IReference standardReference in this.Registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection.OrderBy(item => item.Name))
            {
                // A reference is shown only if it would have at least one child under the current
                // flags. For example, with OnlyDocumentCatalog set, a reference whose document
                // catalog is null or not alive is left out. The whole child list is built only to
                // be tested for emptiness.
                if (this.GetChildrenForReference(standardReference).Any())
                {
                    result.Add(standardReference);
                }
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForReference(IReference standardReference)
        {
            var result = new List<IIdentificable>();
            // A null catalog counts as absent, the same as one whose IsAlive is false.
            var hasDocumentCatalog = standardReference.DocumentCatalog?.IsAlive ?? false;
            var hasViewpointCatalog = standardReference.ViewpointCatalog?.IsAlive ?? false;
            // OnlyDocumentCatalog overrides every other flag: the reference then shows at most its
            // document catalog.
            if (this.vs.OnlyDocumentCatalog)
            {
                if (hasDocumentCatalog)
                {
                    result.Add(standardReference.DocumentCatalog);
                }
            }
            else
            {
                // When both catalog kinds are shown, the document catalog comes before the
                // viewpoint catalog, and both come before entries or catalogs.
                if (this.vs.DocumentCatalog && hasDocumentCatalog)
                {
                    result.Add(standardReference.DocumentCatalog);
                }

                if (this.vs.ViewpointCatalog && hasViewpointCatalog)
                {
                    result.Add(standardReference.ViewpointCatalog);
                }

                if (this.vs.OnlyEntries)
                {
                    // Entries keep the order of the Entries collection, unlike catalogs below,
                    // which are sorted by Name.
                    var entries = standardReference.Entries;
                    result.AddRange(entries);
                }
                else
                {
                    result.AddRange(standardReference.Catalogs.OrderBy(item => item.Name));
                }
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForCatalog(ICatalog referenceCatalog)
        {
            var result = new List<IIdentificable>();
            // Only the data of the filtered groups is passed in, and the call runs before the
            // OrderBy that reads Name. FilteredGroups is enumerated twice, once here and once for
            // the result.
            var list = referenceCatalog.FilteredGroups.Select(i => i.Data).ToList();
            referenceCatalog.Data.ObjectManager.CalculateRightMember(list, nameof(IAbleToHaveChangeableName.Name));
            result.AddRange(referenceCatalog.FilteredGroups.OrderBy(item => item.Name));
            return result;
        }

        private IList<IIdentificable> GetChildrenForGroup(IGroup referenceCatalogNode)
        {
            var result = new List<IIdentificable>();
            result.AddRange(referenceCatalogNode.FilteredGroups.OrderBy(item => item.Name));
            // Subgroups, sorted by Name, always come first. Items are added after them in the
            // order FilteredItemsOrdered gives, and only when Elements is set.
            if (this.vs.Elements)
            {
                result.AddRange(referenceCatalogNode.FilteredItemsOrdered);
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForDocumentCatalog(IDocumentCatalog documentCatalog)
        {
            var result = new List<IIdentificable>();
            // No flag is checked: a document catalog always lists its root nodes, sorted by Name.
            result.AddRange(documentCatalog.RootNodes.OrderBy(item => item.Name));
            return result;
        }

        private IList<IIdentificable> GetChildrenForDocumentGroup(IDocumentGroup documentCatalogNode)
        {
            var result = new List<IIdentificable>();
            result.AddRange(documentCatalogNode.FilteredGroups.OrderBy(item => item.Name));
            if (this.vs.Documents)
            {
                result.AddRange(documentCatalogNode.FilteredItemsOrdered);
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForDocument(IDocument document)
        {
            var result = new List<IIdentificable>();
            // Files appear under a document only when Files is set, matching GetParentsForFile.
            if (this.vs.Files)
            {
                result.AddRange(document.Files.OrderBy(item => item.Name));
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForViewpointCatalog(IViewpointCatalog viewpointCatalog)
        {
            var result = new List<IIdentificable>();
            // With ViewpointCatalog off, a viewpoint catalog shows as empty even when it has root
            // nodes.
            if (this.vs.ViewpointCatalog)
            {
                result.AddRange(viewpointCatalog.RootNodes.OrderBy(t => t.Name));
            }

            return result;
        }

        private IList<IIdentificable> GetChildrenForViewpointGroup(IViewpointGroup viewpointGroup)
        {
            var result = new List<IIdentificable>();
            // Child groups are always listed. Viewpoints follow them only when Viewpoints is set,
            // each list sorted separately by Name.
            result.AddRange(viewpointGroup.ChildNodes.OrderBy(t => t.Name));
            if (this.vs.Viewpoints)
            {
                result.AddRange(viewpointGroup.Viewpoints.OrderBy(t => t.Name));
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForReference()
        {
            // Every reference gets the same single parent, the root whose children
            // GetChildrenForAllStandardReferences lists.
            return new List<IIdentificable> { this.Registry.StandardReferencesPackageRegistry.AllStandardReferences };
        }

        private IList<IIdentificable> GetParentsForCatalog(ICatalog catalog)
        {
            var result = new List<IIdentificable>();
            // In entry mode a catalog hangs under DerivedReference if it is an entry, otherwise it
            // gets no parent. Outside entry mode it hangs under Reference.
            if (this.vs.OnlyEntries)
            {
                if (catalog.IsEntry)
                {
                    result.Add(catalog.DerivedReference);
                    return result;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                result.Add(catalog.Reference);
            }

            return result;
        }

        private static void GetParentsForCatalogNode(IBaseGroup baseGroup, List<IIdentificable> parents)
        {
            // The cast gives both operands of ?? a common type. A node with a parent group goes
            // under that group, and a top-level node goes under its catalog.
            parents.Add(baseGroup.BaseParentGroup ?? (IIdentificable)baseGroup.BaseCatalog);
        }

        private IList<IIdentificable> GetParentsForGroup(IGroup group)
        {
            var result = new List<IIdentificable>();
            // Entry groups skip their group and catalog chain and go straight under
            // DerivedReference, so a group that is an entry, nested two levels deep, gets that
            // reference as its only parent.
            if (this.vs.OnlyEntries && group.IsEntry)
            {
                result.Add(group.DerivedReference);
                return result;
            }

            GetParentsForCatalogNode(group, result);
            return result;
        }

        private IList<IIdentificable> GetParentsForDocumentCatalog(IDocumentCatalog documentCatalog)
        {
            var result = new List<IIdentificable>();
            // The entry-mode handling matches GetParentsForCatalog: DerivedReference for entries,
            // and no parent for the rest.
            if (this.vs.OnlyEntries)
            {
                if (documentCatalog.IsEntry)
                {
                    result.Add(documentCatalog.DerivedReference);
                    return result;
                }
                else
                {
                    return result;
                }
            }

            // Either flag puts document catalogs under their reference, matching the two branches
            // in GetChildrenForReference that add them.
            if (this.vs.DocumentCatalog || this.vs.OnlyDocumentCatalog)
            {
                result.Add(documentCatalog.Reference);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForDocumentGroup(IDocumentGroup documentGroup)
        {
            var result = new List<IIdentificable>();
            if (this.vs.OnlyEntries && documentGroup.IsEntry)
            {
                result.Add(documentGroup.DerivedReference);
                return result;
            }

            GetParentsForCatalogNode(documentGroup, result);
            return result;
        }

        private IList<IIdentificable> GetParentsForDocument(IDocument document)
        {
            var result = new List<IIdentificable>();
            if (this.vs.Documents)
            {
                // A document can belong to several groups, so it may return more than one parent.
                result.AddRange(document.ParentGroups);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForElement(IElement classificationItem)
        {
            var result = new List<IIdentificable>();
            if (this.vs.Elements)
            {
                // Like documents, an element may return several parent groups, and none while
                // Elements is off.
                result.AddRange(classificationItem.ParentGroups);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForMultiCatalogedItem(IMultiCatalogedItem classificationItem)
        {
            var result = new List<IIdentificable>();
            if (this.vs.Elements)
            {
                // A multi-catalogued item that is not an IElement gets exactly one parent, its
                // MultiGroup, and only while Elements is set.
                result.Add(classificationItem.MultiGroup);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForFile(IFile file)
        {
            var result = new List<IIdentificable>();
            if (this.vs.Files)
            {
                // The single parent is the file's FilesOwner, and only while Files is set.
                result.Add(file.FilesOwner);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForViewpointCatalog(IViewpointCatalog viewpointCatalog)
        {
            var result = new List<IIdentificable>();
            // Viewpoint catalogs hang under their reference whenever ViewpointCatalog is set,
            // including entry mode, because GetChildrenForReference lists them there.
            if (this.vs.ViewpointCatalog)
            {
                result.Add(viewpointCatalog.Reference);
            }

            return result;
        }

        private IList<IIdentificable> GetParentsForViewpointGroup(IViewpointGroup viewpointGroup)
        {
            var result = new List<IIdentificable>();
            // There is no entry-mode check, so viewpoint groups always go under their parent group
            // or their catalog.
            GetParentsForCatalogNode(viewpointGroup, result);
            return result;
        }

        private IList<IIdentificable> GetParentsForViewpoint(IViewpoint viewpoint)
        {
            var result = new List<IIdentificable>();
            if (this.vs.Viewpoints)
            {
                // A viewpoint has one parent, its OwnerGroup, and none while Viewpoints is off.
                result.Add(viewpoint.OwnerGroup);
            }

            return result;
        }
    }
}
