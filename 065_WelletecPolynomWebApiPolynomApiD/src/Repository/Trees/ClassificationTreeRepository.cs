/*
 * Serves the session's classification tree to the web API. Every public method runs its work in
 * the background inside one lock, because they all share a tree pagination helper, and the
 * children request also shares the applicability flag. The helper obtains the tree through
 * GetClassificationTree, and MapNode turns each tree node into a ClassificationTreeNode, marking
 * nodes that match a filter string. The explicit interface members at the end convert web enums
 * and identifiers to the API's types, delegate to the public methods and wrap their results back
 * into web models or pages.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
	using Interfaces;
	using Microsoft.Extensions.Logging;
	using PolynomApiDataSource.Repository.BackgroundTask;

	public class ClassificationTreeRepository : Repository, IClassificationTreeDataService
	{
		/// <summary>
		/// Shared by the tree, node, lookup and children methods, so every use after construction
		/// happens while holding _locker.
		/// </summary>
		private TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode> _paginationHelper;
		private readonly object _locker = new();
		/// <summary>
		/// Written from the current user's options at the start of each children request and read
		/// by ProcessClassificationTreeNode while the helper walks that page. It keeps its last
		/// value between calls.
		/// </summary>
		private bool _viewApplicableOnly;

		public ILogger<ClassificationTreeRepository> Logger { get; }
		private IPolynomApiEventsHub PolynomApiEventsHub { get; }
		public ClassificationTreeRepository (ILogger<ClassificationTreeRepository> logger,
			IPolynomApiMapper mapper,
			ISession session,
			IPolynomApiEventsHub polynomApiEventsHub)
			: base (mapper, session)
		{
			Logger = logger;
			PolynomApiEventsHub = polynomApiEventsHub;
			_paginationHelper = new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>();
		}

		public IClassificationTree GetClassificationTree (ClassificationTreeOptions options)
		{
			return Session.Objects.CreateClassificationTree (options);
		}

		/// <summary>
		/// Throws on a null node. Only nodes with children get a child count, HasObjects and Leaf
		/// set to false; for childless nodes these stay as the mapper left them. The filter checks
		/// can only switch FilterConditionApply on, never off.
		/// </summary>
		private ClassificationTreeNode MapNode (ITreeNode node, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
		{
			if (node == null)
				throw new ArgumentNullException (nameof (node));

			var mappedNode = Mapper.Map<ITreeNode, ClassificationTreeNode> (node);
			mappedNode.Applicability = Mapper.MapApplicability (node.NodeObject);

			// HasObjects reflects the group's own contents, not its children. For example, a group
			// with two elements gives true, and a node whose object is none of the three group
			// kinds gives false.
			if (node.Children.Any ()) {
				mappedNode.HasObjects = node.NodeObject switch {
					IGroup g => g.Elements.Count > 0,
					IDocumentGroup dg => dg.Documents.Count > 0,
					IViewpointGroup vg => vg.Viewpoints.Count > 0,
					_ => false
				};

				mappedNode.Count = node.Children.Count;
				mappedNode.Leaf = false;
				mappedNode.Applicability = Mapper.MapApplicability (node.NodeObject);
			}

			mappedNode.IconCode = Mapper.MapIconCode (node);

			// A null or empty filter string skips all matching. The name is always compared, while
			// description and class identifier are compared only when their flags are set. All
			// comparisons are case-insensitive substring tests, so the filter "pump" matches the
			// name "Main PUMP".
			if (!string.IsNullOrEmpty (filterString)) {
				if (mappedNode.Name != null && mappedNode.Name.Contains (filterString, StringComparison.InvariantCultureIgnoreCase)) {
					mappedNode.FilterConditionApply = true;
				}

				if (filterOptions.HasFlag (TreeFilterOptions.Description)) {
					// The RTF description is turned into plain text first, so only its visible
					// words are searched. Objects that cannot have a description yield null and
					// are skipped.
					string description = (node.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText ();
					if (description != null && description.Contains (filterString, StringComparison.InvariantCultureIgnoreCase)) {
						mappedNode.FilterConditionApply = true;
					}
				}

				if (filterOptions.HasFlag (TreeFilterOptions.ClassIdentifier)) {
					string classId = (node.NodeObject as IAbleToHaveClassId)?.ClassId;
					if (classId != null && classId.Contains (filterString, StringComparison.InvariantCultureIgnoreCase)) {
						mappedNode.FilterConditionApply = true;
					}
				}
			}

			return mappedNode;
		}

		/// <summary>
		/// Callback the pagination helper invokes for the enumerator's current node. A node is kept
		/// when its object has no applicability, when the applicable-only view is off, or when the
		/// node is not Forbidden.
		/// </summary>
		public void ProcessClassificationTreeNode (IEnumerator<ITreeNode> enumerator, List<ClassificationTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
		{
			var node = enumerator.Current;

			if (node != null) {
				if (!(node.NodeObject is IApplicableApiObject obj)
					|| !_viewApplicableOnly || obj.Applicability != Applicability.Forbidden) {
					var mappedNode = MapNode (node, filterString, filterOptions);

					mappedNodes.Add (mappedNode);
				}
			}

			// Counted whether the node was mapped, skipped or null. For example, with three nodes,
			// the middle one Forbidden and the view flag on, two nodes are added but endIndex
			// advances by three.
			endIndex++;
		}

		public async Task<ClassificationTreeNode> GetClassificationTreeAsync (
			ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements
				| ClassificationTreeOptions.ShowDocumentCatalog | ClassificationTreeOptions.ShowDocuments
				| ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints,
			string filterString = "",
			TreeFilterOptions filterOptions = TreeFilterOptions.Name,
			CancellationToken cancellationToken = default)
		{
			return await Run (() => {
				lock (_locker) {
					// The helper is given the filter, filter options, tree options and
					// GetClassificationTree as the way to build the tree. Only the root is mapped
					// and returned.
					var tree = _paginationHelper.EnsureTree (filterString, filterOptions, options, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetTree (GetClassificationTree));
					var requiredNode = tree.RootNode;

					return MapNode (requiredNode, filterString, filterOptions);
				}

			}, cancellationToken);
		}

		public async Task<ClassificationTreeNode> GetClassificationNodeAsync (IdentifiableObject nodeObject, CancellationToken cancellationToken = default)
		{
			return await Run (() => {
				lock (_locker) {
					ITreeNode? node = null;

					var Options = ClassificationTreeOptions.ShowDocumentCatalog | ClassificationTreeOptions.ShowDocuments
								 | ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints
								 | ClassificationTreeOptions.ShowElements;


					// Takes _locker like the tree and children methods, as it uses the shared
					// pagination helper too.
					var tree = _paginationHelper.EnsureTree (string.Empty, TreeFilterOptions.Name, Options, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetTree (GetClassificationTree));

					// The caller's object is looked up in the session by identifier, and the tree
					// is searched recursively for it. Only the first match is used.
					var nodeBObject = Session.Objects.Get (CreateIdentifier (nodeObject));

					var nodeList = tree.FindNodeRecursive (nodeBObject);

					if (nodeList.Count > 0)
						node = nodeList[0];

					if (node == null) {
						Console.WriteLine (nodeObject);
						throw DataNotFoundException.TreeItem ();
					}

					// Mapped with no filter string, so FilterConditionApply is not set.
					return MapNode (node, null);
				}
			}, cancellationToken);
		}

		public async Task<PaginatedList<ClassificationTreeNode>> GetClassificationNodeChildrenAsync (
			IdentifiableObject nodeObject,
			int pageNumber,
			int pageSize,
			ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements
				| ClassificationTreeOptions.ShowDocumentCatalog | ClassificationTreeOptions.ShowDocuments
				| ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints,
			string filterString = "",
			TreeFilterOptions filterOptions = TreeFilterOptions.Name,
			CancellationToken cancellationToken = default)
		{
			// Subscribes the caller to events for this structure item before paging. It is awaited
			// outside the lock, so the subscription does not hold up other tree requests.
			await new SubscribeOnStructureItemJob (Session, nodeObject.ToWeb (), PolynomApiEventsHub).RunAsync (cancellationToken);

			return await Task.Run (() => {
				lock (_locker) {
					// Must be set before ProcessTree, since the callback reads it for every node
					// in the page.
					_viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

					var pagedNodeResult = _paginationHelper.ProcessTree (Session, nodeObject, pageNumber, pageSize, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.ProcessTreeNode (ProcessClassificationTreeNode));

					return pagedNodeResult;
				}
			}, cancellationToken);
		}

		public async Task<ClassificationTreeNode> FindNodeAsync (IdentifiableObject parentObject, IdentifiableObject originalObject, CancellationToken cancellationToken = default)
		{
			return await Run (() => {
				lock (_locker) {
					// Uses an empty filter and the full option set, so the parent is searched in
					// the unfiltered tree. A missing parent or original object throws a not-found
					// error.
					var requiredRootNode = _paginationHelper.EnsureTree (string.Empty, TreeFilterOptions.Name, ClassificationTreeOptions.ShowDocumentCatalog | ClassificationTreeOptions.ShowDocuments
								 | ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints
								 | ClassificationTreeOptions.ShowElements, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetTree (GetClassificationTree)).FindNodeRecursive (Session.Objects.Get (CreateIdentifier (parentObject))).FirstOrDefault ();
					if (requiredRootNode == null)
						throw DataNotFoundException.TreeItem ();

					var originalNode = Session.Objects.Get (CreateIdentifier (originalObject));
					if (originalNode == null)
						throw DataNotFoundException.TreeItem ();

					var requiredNode = requiredRootNode.FindNode (originalNode);

					if (requiredNode == null) {

						// Fallback when the original object is not found below the parent: the
						// first direct child whose multi-catalogued item is owned by the original
						// object is taken instead.
						requiredNode = requiredRootNode.Children.FirstOrDefault (child => child.NodeObject is IMultiCatalogedItem && ((IMultiCatalogedItem) child.NodeObject).GroupPropertyOwner.Equals (originalNode));
					}

					if (requiredNode != null)
						return MapNode (requiredNode, null);


					// When neither search succeeds, an empty node is returned instead of throwing.
					return new ClassificationTreeNode ();
				}
			}, cancellationToken);
		}

		/// <summary>
		/// The enum casts keep the numeric value, so the web and API option flags must share bit
		/// values. The single root node is returned wrapped as a page.
		/// </summary>
		async Task<IPaginatedList<WebTree.IClassificationTreeNode>> IClassificationTreeDataService.GetClassificationTreeAsync (WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
			=> ((WebTree.IClassificationTreeNode) await GetClassificationTreeAsync ((ClassificationTreeOptions) options, filterString, filterOptions.ToApi (), cancellationToken)).ToPage ();

		/// <summary>
		/// The tree below a reference (the object that locates catalogues): the reference's children in the
		/// classification tree, page by page.
		/// </summary>
		Task<IPaginatedList<WebTree.IClassificationTreeNode>> IClassificationTreeDataService.GetClassificationReferenceAsync (IIdentifiableObject referenceId, int pageNumber, int pageSize, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
			=> ((IClassificationTreeDataService) this).GetClassificationNodeChildrenAsync (referenceId, pageNumber, pageSize, 0, 0, options, filterString, filterOptions, cancellationToken);

		async Task<WebTree.IClassificationTreeNode> IClassificationTreeDataService.GetClassificationNodeAsync (IGetByIdRequest request, CancellationToken cancellationToken)
			=> await GetClassificationNodeAsync (request.ToOld (), cancellationToken);

		/// <summary>
		/// Identifiers are converted to the API's form, and the resulting page of API nodes is
		/// converted to web tree nodes.
		/// </summary>
		async Task<IPaginatedList<WebTree.IClassificationTreeNode>> IClassificationTreeDataService.GetClassificationNodeChildrenAsync (IIdentifiableObject nodeObject, int pageNumber, int pageSize, int startIndex, int endIndex, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
			=> (await GetClassificationNodeChildrenAsync (nodeObject.ToOld (), pageNumber, pageSize, (ClassificationTreeOptions) options, filterString, filterOptions.ToApi (), cancellationToken)).ToWeb<ClassificationTreeNode, WebTree.IClassificationTreeNode> ();

		async Task<WebTree.IClassificationTreeNode> IClassificationTreeDataService.FindNodeAsync (IIdentifiableObject parentObject, IIdentifiableObject originalObject, CancellationToken cancellationToken)
			=> await FindNodeAsync (parentObject.ToOld (), originalObject.ToOld (), cancellationToken);
	}
}
