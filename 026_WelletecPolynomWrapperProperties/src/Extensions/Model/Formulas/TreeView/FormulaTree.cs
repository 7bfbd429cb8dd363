/*
 * Builds a virtual tree over a formula catalog, whose groups nest under the catalog and, when the
 * ShowFormulas option is set, also list their formulas. It supplies a formula-specific filter and
 * a lazily created iterator, and it subscribes each element to the collections and items whose
 * changes affect it. The filter reads the options once, in this constructor. Subscriptions and the
 * iterator read them on each call, so a later change to Options alters iteration but not the
 * filter's types.
 */
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.TreeView
{
	public class FormulaTree : PropertiesModelTree
	{
		private ITreeIterator _treeIterator;

		public FormulaTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IIdentificable root, FormulaTreeViewOptions options)
			: base(registry, subscriptionsManager, root, registry.CommonModelRegistry.ObjectIdGenerator, nameof(FormulaTree))
		{
			Options = options;
			// Options must be assigned before this line, because the filter reads ShowFormulas in
			// its constructor.
			CoreFilter = new FormulaTreeFilter(registry, this);
		}

		public FormulaTreeViewOptions Options { get; set; }

		public bool ShowFormulas => Options.HasFlag(FormulaTreeViewOptions.ShowFormulas);

		public override ITreeIterator Iterator => _treeIterator ?? (_treeIterator = new FormulaTreeIterator(this));

		public override CoreVirtualTreeFilter CoreFilter { get; }

		protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
		{
			// The group check runs first, and the || short-circuits, so the catalog check runs
			// only for non-groups; an object of neither kind gets no subscriptions.
			_ = SubscribeChildrenForFormulaCatalogNode(element, innerObject) || SubscribeChildrenForFormulaCatalog(element, innerObject);
		}

		static bool SubscribeChildrenForFormulaCatalog(TreeElement element, IIdentificable innerObject)
		{
			var formulaCatalog = innerObject as IFormulaCatalog;

			if (formulaCatalog == null)
				return false;

			element.SubscribeChildren(formulaCatalog.RootNodes.OfType<IPublisher>().Union(new IPublisher[] { formulaCatalog.RootNodes }));

			return true;
		}

		bool SubscribeChildrenForFormulaCatalogNode(TreeElement element, IIdentificable innerObject)
		{
			var formulaGroup = innerObject as IFormulaGroup;

			if (formulaGroup == null)
				return false;

			// The collection itself is subscribed alongside each child, so additions and removals
			// are seen as well as changes to the items.
			var list = new List<IPublisher>() { formulaGroup.ChildNodes };
			list.AddRange(formulaGroup.ChildNodes);

			if (ShowFormulas)
			{
				list.Add(formulaGroup.Formulas);
				list.AddRange(formulaGroup.Formulas);
			}

			element.SubscribeChildren(list);

			return true;
		}
	}
}
