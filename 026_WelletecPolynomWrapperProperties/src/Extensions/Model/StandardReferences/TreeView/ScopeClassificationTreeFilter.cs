/*
 * Supplies, for each runtime class, the objects a scope classification tree exposes, so the base
 * ClassificationTreeFilter can filter over them. Elements come from full nodes, which bring every
 * filtered element below them, and from the items picked for partial nodes. References, catalogs
 * and applicable groups come straight from the tree. A second overload narrows any of these lists
 * to given identifiers.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    public class ScopeClassificationTreeFilter : ClassificationTreeFilter
    {
        private readonly ScopeClassificationTree _tree;

        public ScopeClassificationTreeFilter(IPropertiesModelRegistry modelRegistry, ScopeClassificationTree tree)
            : base(modelRegistry, tree)
        {
            _tree = tree;
        }

        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
        {
            if (@class == ElementData.RunTimeClass())
            {
                var res = new List<IModelObject>();
                // The sets from different full nodes are concatenated rather than merged, so an
                // element below two full nodes is added twice.
                var elements = _tree.FullNodes.SelectMany(GetAllChildApplicableElements);
                // Partial nodes contribute only the items the tree selected for them, not their
                // whole content.
                var groups = _tree.PartialNodes.SelectMany(node => _tree.GetPartialGroupClassificationItems(node)).OfType<IModelObject>();
                res.AddRange(elements);
                res.AddRange(groups);
                return res;
            }

            if (@class == ReferenceData.RunTimeClass())
                return _tree.AllReferences.Cast<IModelObject>().ToList();

            if (@class == CatalogData.RunTimeClass())
                return _tree.AllCatalogs.Cast<IModelObject>().ToList();

            if (@class == GroupData.RunTimeClass())
            {
                var res = new List<IModelObject>();
                res.AddRange(_tree.GetAllApplicableNodes());
                return res;
            }

            // Any other class yields an empty list rather than null.
            return new List<IModelObject>();
        }

        private HashSet<IGroupPropertyOwner> GetAllChildApplicableElements(IBaseGroup node)
        {
            HashSet<IGroupPropertyOwner> res = new HashSet<IGroupPropertyOwner>();
            // Only multi-groups hold elements; for any other node the set starts empty and gathers
            // only its descendants' elements.
            if (node is IMultiGroup multiGroup)
            {
                res = multiGroup.AllFilteredElements.ToHashSet();
            }
            foreach (var child in node.ChildNodes)
            {
                var childApplicable = GetAllChildApplicableElements(child);
                res.UnionWith(childApplicable);
            }
            return res;
        }

        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class, IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
        {
            // Builds the full list for the class, then keeps the objects whose Identifier is among
            // the given ones; itemsIdentifiers is scanned once per object.
            return GetObjectsByClass(@class).Where(o => itemsIdentifiers.Contains(o.Identifier)).ToList();
        }
    }
}
