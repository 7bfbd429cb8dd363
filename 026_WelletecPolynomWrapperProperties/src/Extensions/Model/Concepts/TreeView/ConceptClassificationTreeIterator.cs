/*
 * Supplies the children and parents of nodes in the concept classification tree. The concept
 * manager yields its root concepts and a concept yields its sub-concepts. A concept's parent is
 * its super-concept or, at top level, the concept manager. The iterator holds the tree and reads
 * its current options on each call.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  internal class ConceptClassificationTreeIterator : TreeIterator
  {
    private readonly ConceptClassificationTree _tree;

    public ConceptClassificationTreeIterator(
      IPropertiesModelRegistry registry,
      ConceptClassificationTree tree)
    {
      _tree = tree;
      Registry = registry;
    }

    private IPropertiesModelRegistry Registry { get; }

    public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
    {
      if (innerObject is IConceptManager conceptManager)
      {
        IEnumerable<IConcept> rootConcepts = conceptManager.RootConcepts;
        // Without the ShowNameAndDescription flag, the name-and-description concept is dropped
        // from the roots and the other roots stay.
        if (!_tree.Options.HasFlag(ConceptClassificationTreeOptions.ShowNameAndDescription))
        {
          IConcept nameAndDescriptionConcept = Registry.ConceptsPackageRegistry.NameAndDescriptionConcept;
          rootConcepts = rootConcepts.Where(concept => concept != nameAndDescriptionConcept);
        }

        // Uses the same ordering as for sub-concepts: permanent concepts first, then by name
        // within each group.
        children.AddRange(rootConcepts.OrderBy(concept => concept.StorageType != CoreObjectStorageType.Permanent).ThenBy(item => item.Name));
      }
      else if (innerObject is IConcept concept)
      {
        ConceptClassificationTree.GetConceptChildren(concept, children, false);
      }
    }

    /// <summary>
    /// Objects other than concepts, including the manager itself, receive no parents.
    /// </summary>
    public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
      if (innerObject is IConcept concept)
      {
        GetParentsForConcept(concept, parents);
      }
    }

    private void GetParentsForConcept(IConcept concept, List<IIdentificable> result)
    {
      // Exactly one parent is added: the direct super-concept, or the concept manager when there
      // is none, so a walk up the parents ends at the manager.
      IConcept superConcept = concept.SuperConcept;

      if (superConcept is not null)
      {
        result.Add(superConcept);
        return;
      }

      result.Add(Registry.ConceptsPackageRegistry.ConceptManager);
    }
  }
}
