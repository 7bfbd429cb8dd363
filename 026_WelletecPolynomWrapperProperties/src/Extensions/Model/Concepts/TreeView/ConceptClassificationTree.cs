/*
 * Builds a virtual tree that classifies concepts, rooted at the concept manager whose children are
 * the root concepts, with sub-concepts on every deeper level. The iterator, created lazily, does
 * the child and parent lookups and reads this tree's option flags to decide whether the
 * name-and-description concept is shown. The filter is limited to concept fields. Subscriptions
 * mirror the iterator: the manager listens to its root concept list and a concept listens to its
 * sub-concept list, so the displayed children follow changes in those lists. AddHierarchy supplies
 * the chain of ancestors used to locate an object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  /// <summary>
  /// Дерево классификации концепций.
  /// </summary>
  [LocationProducer(Id = "8EE313AC-F9B2-4582-B11E-5E7BBDD7438F")]
  public class ConceptClassificationTree : PropertiesModelTree
  {
    private readonly IPropertiesModelRegistry _registry;

    private ITreeIterator _treeIterator;

    public ConceptClassificationTree(
      IPropertiesModelRegistry registry,
      ISubscriptionsManager subscriptionsManager,
      IConceptManager root,
      ConceptClassificationTreeOptions options)
      : base(registry, subscriptionsManager, root, registry.CommonModelRegistry.ObjectIdGenerator, "ConceptClassificationTree")
    {
      _registry = registry;
      Options = options;
      CoreFilter = new ConceptClassificationTreeFilter(_registry, this);
    }

    #region Методы регистрации отдельных деревьев в дереве UserLibrary(дерево с системными пользовательскими расширениями)

    /// <summary>
    /// Returns null when the argument is not a properties model registry. Otherwise it builds a
    /// tree with no subscriptions manager, rooted at the concept manager, with the
    /// name-and-description concept shown.
    /// </summary>
    public static ILocationProducer GetLocationProducer(object registry)
    {
      return registry is not IPropertiesModelRegistry propertiesModelRegistry
        ? null
        : new ConceptClassificationTree(
          propertiesModelRegistry, // registry
          null, // subscriptionsManager
          propertiesModelRegistry.ConceptsPackageRegistry.ConceptManager, // root
          ConceptClassificationTreeOptions.ShowNameAndDescription); // options
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Опции дерева.
    /// </summary>
    public ConceptClassificationTreeOptions Options { get; set; }

    #endregion

    #region Переопределения

    /// <summary>
    /// Created on first access and reused; it holds this tree, so it sees later changes to Options.
    /// </summary>
    public override ITreeIterator Iterator => _treeIterator ?? (_treeIterator = new ConceptClassificationTreeIterator(_registry, this));

    public override CoreVirtualTreeFilter CoreFilter { get; }

    #endregion

    #region Методы

    private void SetOption(ConceptClassificationTreeOptions option, bool value)
    {
      if (value)
      {
        Options |= option;
      }
      else
      {
        Options &= ~option;
      }
    }

    /// <summary>
    /// Passes false for scope members, matching the iterator, which lists only sub-concepts below a
    /// concept.
    /// </summary>
    protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
    {
      if (innerObject is IConceptManager conceptManager)
      {
        element.SubscribeChildren(conceptManager.RootConcepts);
      }
      else if (innerObject is IConcept concept)
      {
        SubscribeConceptChildren(element, concept, false);
      }
    }

    /// <summary>
    /// A null object stands for the root node and shows the concepts caption.
    /// </summary>
    public override string GetDisplayValue(object @object)
    {
      if (@object is null)
      {
        return StringResources.Concepts;
      }

      return base.GetDisplayValue(@object);
    }

    /// <summary>
    /// After the base entries, ancestors are appended in the reverse of the order AllSuperConcepts
    /// yields them, then the object itself. An appointed concept also adds its own concept between
    /// those ancestors and itself.
    /// </summary>
    protected override void AddHierarchy(Location location, List<IIdentificable> hierarchy)
    {
      base.AddHierarchy(location, hierarchy);

      IIdentificable obj = location.BaseObject;

      if (obj is IConcept concept)
      {
        hierarchy.AddRange(concept.AllSuperConcepts.Reverse());
      }
      else if (obj is IAppointedConcept appointedConcept)
      {
        IConcept ownConcept = appointedConcept.Concept;
        hierarchy.AddRange(ownConcept.AllSuperConcepts.Reverse());
        hierarchy.Add(ownConcept);
      }

      hierarchy.Add(obj);
    }

    internal static void GetConceptChildren(IConcept concept, List<IIdentificable> result, bool showScopeMembers)
    {
      // False sorts before true, so permanent sub-concepts come first and each group is ordered by
      // name: permanent C, temporary A and permanent B give B, C, A.
      result.AddRange(
        concept.SubConcepts.OrderBy(subConcept => subConcept.StorageType != CoreObjectStorageType.Permanent).ThenBy(item => item.Name));
      if (showScopeMembers)
      {
        // Scope members without a name get a null key, which sorts before any name.
        result.AddRange(
          concept.ContractRealizer.OrderBy(item => (item as IAbleToHaveName)?.Name));
      }
    }

    internal static void SubscribeConceptChildren(
      TreeElement element,
      IConcept concept,
      bool showScopeMembers)
    {
      // The publisher list mirrors GetConceptChildren, so for the same flag the subscriptions
      // cover exactly the collections that supply children.
      List<IPublisher> publishersToSubscribe =
        new()
        {
          concept.SubConcepts
        };

      if (showScopeMembers)
      {
        publishersToSubscribe.Add(concept.ContractRealizer);
      }

      element.SubscribeChildren(publishersToSubscribe); // Подписка на изменения списка потомков объекта
    }

    #endregion
  }
}
