/*
 * Supplies the links tree with a filter that declares which runtime classes can be searched and
 * which member names are matched for each filter option, and that gathers the candidate objects
 * for a class. The constructor fixes the class-to-member map once, choosing a smaller map when the
 * tree is shown as a list view. GetObjectsByClass reads the tree's Available collections and
 * flattens their grouped values into one list, handing any unhandled class to the base filter. The
 * identifier overload reuses that lookup and keeps only the requested objects.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{
    public class ElementLinksTreeFilter : CoreVirtualTreeFilter
    {
        /// <summary>
        /// Source of every object list returned by the class lookup below; queried on each call, so
        /// results follow the tree's current contents.
        /// </summary>
        private readonly ElementLinksTree _linksTree;

        private readonly IPropertiesModelRegistry _modelRegistry;

        /// <summary>
        /// Keyed by runtime class, then by filter option, giving the member names compared for that
        /// option; assigned only in the constructor, so it cannot change with the tree's options
        /// later.
        /// </summary>
        public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

        public ElementLinksTreeFilter(IPropertiesModelRegistry modelRegistry, ElementLinksTree tree) : base(modelRegistry, tree)
        {
            _modelRegistry = modelRegistry;
            _linksTree = tree;

            // The map depends on the tree options read once here; changing them after construction
            // has no effect on this filter.
            if (tree.Options.HasFlag(CoreElementLinksTreeOptions.AsListView))
            {
                // List view mode: only links, elements and multi-cataloged items are searchable,
                // and links and multi-cataloged items match on Name alone, with no Description
                // entry.
                SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>
                {
                    {
                        LinkData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } }
                        }
                    },
                    {
                        ElementData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } },
                            { TreeFilterOptions.Description, new List<string> { "Description" } }
                        }
                    },
                    {
                        MultiCatalogedItemData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } }
                        }
                    }
                };
            }
            else
            {
                // Tree mode: link definition ends are matched by their FullName member under the
                // Name option, while references, catalogs, groups and elements match both Name and
                // Description.
                SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>
                {
                    {
                        LinkDefinitionEndData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "FullName" } }
                        }
                    },
                    {
                        ReferenceData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } },
                            { TreeFilterOptions.Description, new List<string> { "Description" } }
                        }
                    },
                    {
                        CatalogData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } },
                            { TreeFilterOptions.Description, new List<string> { "Description" } }
                        }
                    },
                    {
                        GroupData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } },
                            { TreeFilterOptions.Description, new List<string> { "Description" } }
                        }
                    },
                    {
                        ElementData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } },
                            { TreeFilterOptions.Description, new List<string> { "Description" } }
                        }
                    },
                    {
                        MultiCatalogedItemData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            { TreeFilterOptions.Name, new List<string> { "Name" } }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Each branch compares the class with one data type's runtime class and flattens that tree
        /// collection's value lists, so two keys holding 2 and 3 links give one list of 5; link
        /// definition ends and multi-cataloged items have no branch and come from the base filter.
        /// </summary>
        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
        {
            if (@class == LinkData.RunTimeClass())
            {
                return _linksTree.AvailableLinks
                    .SelectMany(pair => pair.Value)
                    .Cast<IModelObject>()
                    .ToList();
            }

            if (@class == ReferenceData.RunTimeClass())
            {
                return _linksTree.AvailableReferences
                    .SelectMany(pair => pair.Value)
                    .Cast<IModelObject>()
                    .ToList();
            }

            if (@class == CatalogData.RunTimeClass())
            {
                return _linksTree.AvailableCatalogs
                    .SelectMany(pair => pair.Value)
                    .Cast<IModelObject>()
                    .ToList();
            }

            if (@class == GroupData.RunTimeClass())
            {
                return _linksTree.AvailableGroups
                    .SelectMany(pair => pair.Value)
                    .Cast<IModelObject>()
                    .ToList();
            }

            if (@class == ElementData.RunTimeClass())
            {
                // Elements are taken from the tree's linkable items collection.
                return _linksTree.AvailableLinkableItems
                    .SelectMany(pair => pair.Value)
                    .Cast<IModelObject>()
                    .ToList();
            }

            return base.GetObjectsByClass(@class);
        }

        /// <summary>
        /// Builds the full list for the class, then keeps objects whose Identifier is in the given
        /// set; the result follows the order of that list, repeated identifiers count once, unknown
        /// ones are ignored, and an empty identifier sequence yields an empty list.
        /// </summary>
        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class, IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
        {
            var res = GetObjectsByClass(@class);
            // A hash set makes each membership test constant time instead of rescanning the
            // identifiers for every object.
            var validItems = new HashSet<CoreObjectIdentifier>(itemsIdentifiers);
            return res.Where(o => validItems.Contains(o.Identifier)).ToList();
        }

        public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
        {
            // Both options are offered in either mode, even though in list view links and
            // multi-cataloged items have no Description members to match.
            return new List<TreeFilterOptions> { TreeFilterOptions.Name, TreeFilterOptions.Description };
        }
    }
}
