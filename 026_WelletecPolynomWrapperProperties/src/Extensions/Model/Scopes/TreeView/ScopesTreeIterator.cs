/*
 * Supplies the parent and child links for a scopes tree view, whose shape depends on the tree's
 * Kind and its Catalogs, CatalogNodes and ScopeMembers switches. GetChildren expands a node by its
 * runtime type. The root gets concepts, references, or one reflection node per distinct scope
 * type, and deeper nodes get catalogs, root nodes, subgroups and members. GetParents works the
 * other way and gathers every parent an object can have in the current layout, so one object may
 * report several parents. Both read the shared ScopeTree and registry on each call and cache
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
	internal class ScopesTreeIterator : TreeIterator
	{
		private readonly IPropertiesModelRegistry _registry;
		private readonly ScopeTree _tree;

		public ScopesTreeIterator(ScopeTree tree, IPropertiesModelRegistry registry)
		{
			_tree = tree;
			_registry = registry;
		}

		/// <summary>
		/// The root is recognised by Equals against the inner object of the tree's root node, not
		/// by node identity.
		/// </summary>
		private IIdentificable RootItem => _tree.RootNode.InnerObject;

		public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children1)
		{
			if (Equals(innerObject, RootItem))
			{
				switch (_tree.Kind)
				{
					case ScopesTreeViewKind.Concepts:
						IConceptManager conceptManager = _registry.ConceptsPackageRegistry.ConceptManager;
						// Ordering by a bool puts false before true, so Permanent concepts come
						// first, each group sorted by name.
						children1.AddRange(conceptManager.RootConcepts.OrderBy(concept => concept.StorageType != Engine.Core.Entity.CoreObjectStorageType.Permanent).ThenBy(item => item.Name));
						break;
					case ScopesTreeViewKind.References:
						IEnumerable<IReference> references = _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection.OrderBy(reference => reference.Name);
						foreach (IReference item in references)
						{
							// Only references with at least one catalog, or a live document or
							// viewpoint catalog, appear; since && binds tighter than ||, each null
							// check guards only its own IsAlive.
							if (item.Catalogs.Any() || item.DocumentCatalog != null && item.DocumentCatalog.IsAlive || item.ViewpointCatalog != null && item.ViewpointCatalog.IsAlive)
							{
								children1.Add(item);
							}
						}
						break;
					case ScopesTreeViewKind.ManagedScopes:
						// Distinct collapses all scopes sharing a TypeInfo into one grouping node,
						// and a new reflection is created for each type on every call.
						IEnumerable<IRunTimeClassifierReflection> reflections = _tree.Manager.Scopes.Select(item => item.Data.TypeInfo).Distinct().Select(@class => _registry.CommonModelRegistry.CreateRunTimeClassifierReflection(@class));
						// The ranking is catalogs 0, groups 1, concepts 2, anything else 3;
						// OrderBy is stable, so rank-3 types keep their Distinct order.
						children1.AddRange(reflections.OrderBy(item => Equals(item.RunTimeClassifier, CatalogData.RunTimeClass()) ? 0 : Equals(item.RunTimeClassifier, GroupData.RunTimeClass()) ? 1 : Equals(item.RunTimeClassifier, ConceptData.RunTimeClass()) ? 2 : 3));
						break;
				}
			}
			else if (innerObject is IRunTimeClassifierReflection runTimeClassifierReflection)
			{
				// Sort order is non-concepts before concepts, then Permanent first, then name;
				// items without IAbleToHaveName sort by a null name, which goes first within their
				// bucket.
				children1.AddRange(_tree.Manager.Scopes.Where(item => item.Data.TypeInfo == runTimeClassifierReflection.RunTimeClassifier).OrderBy(item => item is IConcept).ThenBy(item => item.StorageType != Engine.Core.Entity.CoreObjectStorageType.Permanent).ThenBy(item => (item as IAbleToHaveName)?.Name));
			}
			else if (innerObject is IConcept concept)
			{
				ConceptClassificationTree.GetConceptChildren(concept, children1, _tree.ScopeMembers);
			}
			else if (innerObject is IReference reference)
			{
				if (_tree.Catalogs)
				{
					children1.AddRange(reference.Catalogs.OrderBy(item => item.Name));
				}
			}
			else if (innerObject is ICatalog catalog)
			{
				if (_tree.CatalogNodes)
				{
					children1.AddRange(catalog.RootNodes.OrderBy(item => item.Name));
				}
			}
			else if (innerObject is IGroup node)
			{
				// Subgroups are always listed, and members are added after them only when
				// ScopeMembers is set.
				children1.AddRange(node.FilteredGroups.OrderBy(item => item.Name));
				if (_tree.ScopeMembers)
				{
					children1.AddRange(node.FilteredItemsOrdered);
				}
			}
		}

		public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
		{
			// These are separate ifs, not else-ifs, so an object implementing several of these
			// interfaces collects parents from every matching branch.
			if (innerObject is IRunTimeClassifierReflection)
			{
				AddRootToParents(parents);
			}
			if (innerObject is ICatalog catalog)
			{
				GetReferenceCatalogParents(catalog, parents);
			}
			if (innerObject is IGroup iGroup)
			{
				GetReferenceCatalogNodeParents(iGroup, parents);
			}
			if (innerObject is IConcept concept)
			{
				GetConceptParents(concept, parents);
			}
			if (innerObject is IElement element)
			{
				GetClassificationItemParents(element, parents);
			}
			if (innerObject is IReference)
			{
				GetParentsOfStandardReference(parents);
			}
		}

		private void GetParentsOfStandardReference(List<IIdentificable> result)
		{
			// References hang under the root only in the References layout, which matches where
			// GetChildren lists them.
			if (_tree.Kind == ScopesTreeViewKind.References)
			{
				AddRootToParents(result);
			}
		}

		private void AddRootToParents(List<IIdentificable> result)
		{
			result.Add(RootItem);
		}

		private void GetReferenceCatalogParents(ICatalog catalog, List<IIdentificable> result)
		{
			if (_tree.Catalogs)
			{
				IReference reference = catalog.Reference;
				if (_tree.Kind == ScopesTreeViewKind.ManagedScopes)
				{
					// In ManagedScopes a catalog gets a parent only if it is itself a managed
					// scope; otherwise it gets none.
					if (_tree.Manager.Scopes.Contains(catalog))
					{
						result.Add(_registry.CommonModelRegistry.CreateRunTimeClassifierReflection(catalog.Data.TypeInfo));
					}
				}
				else
				{
					// Outside ManagedScopes, a catalog's parent is its reference, which matches
					// GetChildren listing a reference's catalogs.
					result.Add(reference);
				}
			}
		}

		private void GetReferenceCatalogNodeParents(IGroup group, List<IIdentificable> result)
		{
			if (_tree.Kind == ScopesTreeViewKind.ManagedScopes && _tree.Manager.Scopes.Contains(group))
			{
				result.Add(_registry.CommonModelRegistry.CreateRunTimeClassifierReflection(group.Data.TypeInfo));
			}
			// The reflection parent above is added even when CatalogNodes is off; the structural
			// parent is added only when it is on.
			if (!_tree.CatalogNodes)
			{
				return;
			}
			IGroup parentGroup = group.ParentGroup;
			if (parentGroup != null)
			{
				result.Add(parentGroup);
			}
			else
			{
				// A top-level group has no parent group, so its catalog is its parent.
				result.Add(group.ParentCatalog);
			}
		}

		private void GetConceptParents(IConcept concept, List<IIdentificable> result)
		{
			if (_tree.Manager.Scopes.Contains(concept))
			{
				result.Add(_registry.CommonModelRegistry.CreateRunTimeClassifierReflection(concept.Data.TypeInfo));
			}
			IConcept superConcept = concept.SuperConcept;
			if (superConcept != null)
			{
				result.Add(superConcept);
				// With a super concept, the method returns early so the root is not added, though
				// a reflection parent may already be in the list.
				return;
			}
			if (_tree.Kind == ScopesTreeViewKind.Concepts)
			{
				AddRootToParents(result);
			}
		}

		private void GetClassificationItemParents(IElement element, List<IIdentificable> result)
		{
			if (_tree.ScopeMembers)
			{
				result.AddRange(element.ParentGroups);
				if (_tree.Kind == ScopesTreeViewKind.ManagedScopes)
				{
					// In ManagedScopes, realized contracts also count as parents next to the
					// element's groups.
					result.AddRange(element.RealizedContracts);
				}
			}
		}
	}
}
