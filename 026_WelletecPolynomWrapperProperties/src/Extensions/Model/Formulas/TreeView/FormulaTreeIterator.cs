/*
 * Walks the formula tree for the virtual tree view, giving the children and parents of catalogs,
 * groups and formulas. A catalog's children are its root groups. A group's children are its
 * subgroups, followed by its formulas when the tree shows formulas, and each batch is sorted by
 * name. A group's parent is its parent group, or its catalog at top level, and a formula's parent
 * is its owning group. ShowFormulas is read on every call, not cached.
 */
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.TreeView
{
	class FormulaTreeIterator : TreeIterator
	{
		private readonly FormulaTree _tree;

		public FormulaTreeIterator(FormulaTree tree)
		{
			_tree = tree;
		}

		public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
		{
			// The group is tried before the catalog; the first match appends to the caller's list
			// and ends the chain.
			_ = GetChildrenForFormulaCatalogNode(innerObject, children) || GetChildrenForFormulaCatalog(innerObject, children);
		}

		public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
		{
			_ = GetParentsForFormulaCatalogNode(innerObject, parents) || GetParentsForFormula(innerObject, parents);
		}

		static bool GetChildrenForFormulaCatalog(IIdentificable innerObject, List<IIdentificable> children)
		{
			var formulaCatalog = innerObject as IFormulaCatalog;
			if (formulaCatalog == null)
				return false;

			children.AddRange(formulaCatalog.RootNodes.OrderBy(t => t.Name));

			return true;
		}

		bool GetChildrenForFormulaCatalogNode(IIdentificable innerObject, List<IIdentificable> children)
		{
			var formulaGroup = innerObject as IFormulaGroup;
			if (formulaGroup == null)
				return false;

			children.AddRange(formulaGroup.ChildNodes.OrderBy(t => t.Name));
			if (_tree.ShowFormulas)
				children.AddRange(formulaGroup.Formulas.OrderBy(t => t.Name));

			return true;
		}

		static bool GetParentsForFormulaCatalogNode(IIdentificable innerObject, List<IIdentificable> parents)
		{
			var formulaGroup = innerObject as IFormulaGroup;
			if (formulaGroup == null)
				return false;

			// A null parent group marks a root node, whose parent is then the catalog itself.
			parents.Add(formulaGroup.BaseParentGroup ?? (IIdentificable)formulaGroup.Catalog);

			return true;
		}

		bool GetParentsForFormula(IIdentificable innerObject, List<IIdentificable> parents)
		{
			var formula = innerObject as IFormula;
			if (formula == null)
				return false;

			// With formulas hidden, a formula still counts as handled, but no parent is added.
			if (_tree.ShowFormulas)
				parents.Add(formula.OwnerGroup);

			return true;
		}
	}
}
