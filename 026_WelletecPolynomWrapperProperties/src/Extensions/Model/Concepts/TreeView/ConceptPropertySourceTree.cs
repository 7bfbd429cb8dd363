/*
 * Builds a tree for choosing property sources that is driven by an items source of scopes rather
 * than by a fixed root. Whenever the items source reports a change, the tree recomputes two
 * contract sets. The first holds the contracts taken directly from the scopes. The second adds
 * their inherited super-concepts that are not already present. Both sets exclude the own concept
 * and any excluded concepts. The filter this tree creates reads its allowed property definition
 * types and drops sources of other types.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  /// <summary>
  /// Дерево для выбора источника данных свойств.
  /// </summary>
  [LocationProducer(Id = "895BB23E-1731-4F25-9D33-69E75AB87B1A")]
  public class ConceptPropertySourceTree : PropertiesModelTree
  {
    /// <summary>
    /// Concepts left out of both contract sets in addition to the own concept; may be null.
    /// </summary>
    private readonly List<IConcept> _exceptConcepts;
    private readonly IPropertiesModelRegistry _registry;

    private ConceptPropertySourceTreeIterator _iterator;

    public ConceptPropertySourceTree(
      IPropertiesModelRegistry registry,
      ISubscriptionsManager subscriptionsManager,
      ConceptPropertySourcesTreeViewOptions options,
      List<IConcept> exceptConcepts,
      ISet<PropertyDefinitionType> allowedModelPropertyTypes)
      : base(registry, subscriptionsManager, null, registry.CommonModelRegistry.ObjectIdGenerator, "ConceptPropertySourceTree")
    {
      _registry = registry;
      _exceptConcepts = exceptConcepts;
      // A null or empty set means every property definition type known to the full
      // meta-information is allowed.
      AllowedModelPropertyTypes = allowedModelPropertyTypes is not null && allowedModelPropertyTypes.Any()
        ? allowedModelPropertyTypes
        : registry.CommonModelRegistry.FullMetaInformation.GetAllPropertyDefinitionTypes();
      Options = options;

      // The callback links the items source to this tree, so each change to its items runs
      // DetectContent.
      ItemsSource = new SimpleClassificationItemsSource
      {
        ItemsChanged = ItemsChanged
      };

      CoreFilter = new ConceptPropertySourceTreeFilter(_registry, this);
    }

    internal HashSet<Contracts.IContract> SuitableContracts { get; } = new HashSet<Contracts.IContract>();

    internal HashSet<Contracts.IContract> SuitableAndPartialContracts { get; } = new HashSet<Contracts.IContract>();

    internal ISet<PropertyDefinitionType> AllowedModelPropertyTypes { get; }

    /// <summary>
    /// True when there are no scopes or when any scope is an all-standard-references scope.
    /// </summary>
    internal bool FullMode => ItemsSource.Scopes.OfType<AllStandardReferences>().Any() || ItemsSource.Scopes.Count == 0;

    /// <summary>
    /// Источник данных дерева.
    /// </summary>
    public SimpleClassificationItemsSource ItemsSource { get; }

    /// <summary>
    /// Опции дерева.
    /// </summary>
    public ConceptPropertySourcesTreeViewOptions Options { get; }

    public override ITreeIterator Iterator => _iterator ?? (_iterator = new ConceptPropertySourceTreeIterator(this, _registry));

    public override CoreVirtualTreeFilter CoreFilter { get; }

    /// <summary>
    /// Отображать как список.
    /// </summary>
    public bool AsListView => Options.HasFlag(ConceptPropertySourcesTreeViewOptions.AsListView);

    /// <summary>
    /// Следует отображать доп. колонки с доп. полями <see cref="VectorPropertyDefinition"/> и <see cref="TablePropertyDefinition"/>.
    /// </summary>
    public bool ShowTablePropertyDefinitionColumns => Options.HasFlag(ConceptPropertySourcesTreeViewOptions.ShowTablePropertyDefinitionColumns);

    #region Методы регистрации отдельных деревьев в дереве UserLibrary(дерево с системными пользовательскими расширениями)

    /// <summary>
    /// Returns null for an argument that is not a properties model registry. Otherwise it returns a
    /// full-options tree with no subscriptions manager, no excluded concepts and all property types
    /// allowed.
    /// </summary>
    public static ILocationProducer GetLocationProducer(object registry)
    {
      return registry is not IPropertiesModelRegistry propertiesModelRegistry
        ? null
        : new ConceptPropertySourceTree(
          propertiesModelRegistry,
          null,
          ConceptPropertySourcesTreeViewOptions.Full,
          null,
          null);
    }

    #endregion

    #region Обработчики событий

    private void ItemsChanged()
    {
      DetectContent();
    }

    #endregion

    #region Методы

    /// <summary>
    /// Example: a scope gives concept X, whose super-concepts are Y and Z, plus contract Y. Direct
    /// becomes {X, Y} and transitive becomes {Y, Z}; removing the direct ones leaves {Z}.
    /// SuitableContracts is then {X, Y} and SuitableAndPartialContracts is {X, Y, Z}.
    /// </summary>
    private void DetectContent()
    {
      var directContracts = new HashSet<Contracts.IContract>();
      var transitiveContracts_MatchedScopesContracts = new HashSet<Contracts.IContract>();
      foreach (IPropertyOwnerScope scope in ItemsSource.Scopes)
      {
        foreach (Contracts.IContract contract in scope.GetScopeContracts())
        {
          // A contract repeated across scopes is handled once, so its super-concepts are not
          // collected again.
          if (!directContracts.Add(contract))
            continue;
          // Поставщики из области действия тоже потенциально могут добавляться в дерево.
          // Собираем все концепции их цепочек наследования,
          // чтобы ниже определить те транзитивные контракты, которых еще нет в области действия и которые тоже нужно элементы.
          if (contract is not IConcept scopeConcept)
            continue;
          foreach (IConcept superConcept in scopeConcept.AllSuperConcepts)
          {
            transitiveContracts_MatchedScopesContracts.Add(superConcept);
          }
        }
      }

      // The own concept is excluded whether or not extra exclusions were passed.
      var exceptContracts = new HashSet<IConcept>{_registry.ConceptsPackageRegistry.OwnConcept};
      if (_exceptConcepts is not null)
        exceptContracts.UnionWith(_exceptConcepts);

      directContracts.ExceptWith(exceptContracts);
      transitiveContracts_MatchedScopesContracts.ExceptWith(exceptContracts);
      // Из транзитных контрактов убираем те, которые есть в области действия.
      transitiveContracts_MatchedScopesContracts.ExceptWith(directContracts);

      // The sets are refilled in place rather than replaced, since the properties are get-only and
      // anyone holding the instances sees the new content.
      SuitableContracts.Clear();
      SuitableContracts.UnionWith(directContracts);
      // SuitableAndPartialContracts is cleared first, so contracts from earlier scope sets
      // do not stay in it after a recompute.
      SuitableAndPartialContracts.Clear();
      SuitableAndPartialContracts.UnionWith(directContracts.Union(transitiveContracts_MatchedScopesContracts));
    }

    public override string GetDisplayValue(object @object)
    {
      switch (@object)
      {
        // A null object is the tree root.
        case null:
          return "root";
        case IContractPropertySource contractPropertySource:
          return contractPropertySource.DisplayName;
        case INestedContractPropertySourceWrapper nestedContractPropertySource:
          return nestedContractPropertySource.DisplayName;
      }

      return base.GetDisplayValue(@object);
    }

    #endregion
  }
}
