/*
 * Supplies the children and parents of nodes in a virtual tree of concepts, their concept property
 * sources and nested table-column wrappers. Which nodes appear depends on the
 * ConceptPropertySourceTree flags (FullMode, AsListView, Options, allowed property types) and on
 * the registry. GetChildren builds the root level from a null object. Below a concept it lists
 * subconcepts, which appear only in tree view, and then property sources. Below a property source
 * it lists column wrappers. GetParents follows the reverse links for each of these node kinds.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
    /// <summary>
    /// Итератор узлов дерева характеристик концептов.
    /// </summary>
    internal class ConceptPropertySourceTreeIterator : TreeIterator
    {
        /// <summary>
        /// Дерево характеристик концепта и табличных определений в плоском варианте.
        /// </summary>
        private readonly ConceptPropertySourceTree _tree;

        /// <summary>
        /// Ссылка на реестр моделей характеристик.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="tree">Дерево характеристик концепта и табличных определений в плоском варианте, для которого выполняется итерация.</param>
        /// <param name="registry">Реестр моделей характеристик.</param>
        public ConceptPropertySourceTreeIterator(ConceptPropertySourceTree tree, IPropertiesModelRegistry registry)
        {
            _tree = tree;
            _registry = registry;
        }

        /// <inheritdoc />
        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            // A null innerObject asks for the top level of the tree.
            if (innerObject == null)
            {
                IEnumerable<IContract> contracts;
                // FullMode takes contracts from the registry: all concepts for a flat list, or
                // only root concepts for a tree. Otherwise the tree's own suitable contracts are
                // used, and in tree view only the concepts without a SuperConcept.
                if (_tree.FullMode)
                    contracts = _tree.AsListView ? _registry.ConceptsPackageRegistry.AllConcepts : _registry.ConceptsPackageRegistry.ConceptManager.RootConcepts;
                else
                    contracts = _tree.AsListView ? _tree.SuitableContracts : _tree.SuitableAndPartialContracts.Where(item =>
                                                                                                                         item is IConcept rootConcept && rootConcept.SuperConcept == null);

                // Both branches use the same ordering. Because false sorts before true, permanent
                // contracts come first and each group is sorted by name; for example, a permanent
                // "Z" precedes a non-permanent "A".
                if (_tree.AsListView)
                {
                    children.AddRange(contracts
                                     .OrderBy(contract => contract.StorageType != CoreObjectStorageType.Permanent)
                                     .ThenBy(item => item.Name));
                    return;
                }

                children.AddRange(contracts
                                 .OrderBy(contract => contract.StorageType != CoreObjectStorageType.Permanent)
                                 .ThenBy(item => item.Name));
                return;
            }

            if (innerObject is IConcept concept)
            {
                // In list view every concept already appears at the top level, so subconcepts are
                // not nested again.
                if (!_tree.AsListView)
                {
                    // FullMode nests all direct SubConcepts. The filtered mode nests only suitable
                    // or partial contracts whose SuperConcept is this concept, which matches the
                    // root filter.
                    if (_tree.FullMode)
                        children.AddRange(concept.SubConcepts
                                                 .OrderBy(subConcept => subConcept.StorageType != CoreObjectStorageType.Permanent)
                                                 .ThenBy(subConcept => subConcept.Name));
                    else
                        children.AddRange(_tree.SuitableAndPartialContracts.Where(subConcept =>
                                                                                      subConcept is IConcept childConcept && childConcept.SuperConcept == concept)
                                               .OrderBy(subConcept => subConcept.StorageType != CoreObjectStorageType.Permanent)
                                               .ThenBy(item => item.Name));
                }

                // Property sources follow the subconcepts in ConceptPropertySources order without
                // sorting. Unless inherited sources are requested, only sources whose
                // OwnerContract is this very concept instance are kept. Either way, a source is
                // dropped if its definition's type is not allowed.
                if (!_tree.Options.HasFlag(ConceptPropertySourcesTreeViewOptions.ShowInheritedConceptPropertySources))
                    children.AddRange(concept.ConceptPropertySources
                                             .Where(source =>
                                                        source.PropertySource.OwnerContract == concept
                                                     && _tree.AllowedModelPropertyTypes.Contains(source.GetPropertyDefinition().Type)));
                else
                    children.AddRange(concept.ConceptPropertySources
                                             .Where(source => _tree.AllowedModelPropertyTypes.Contains(source.GetPropertyDefinition().Type)));
            }
            else if (innerObject is IConceptPropertySource propertySource)
            {
                // Column wrappers appear only when table definition columns are shown, and only
                // those whose nested item's property type is allowed.
                if (_tree.ShowTablePropertyDefinitionColumns)
                    children.AddRange(propertySource.NestedContractPropertySourceWrappers_NestedItem
                                                    .Where(wrapper => _tree.AllowedModelPropertyTypes.Contains(wrapper.NestedItem.GetPropertyDefinition().Type)));
            }
        }

        /// <inheritdoc />
        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            // A root concept adds its SuperConcept, which is null, and objects of any other type
            // add no parents.
            if (innerObject is IConcept concept)
                parents.Add(concept.SuperConcept);
            else if (innerObject is IConceptPropertySource propertySource)
                parents.Add(propertySource.Concept);
            else if (innerObject is ITablePropertyDefinitionColumn tablePropertyDefinitionColumn)
                parents.AddRange(tablePropertyDefinitionColumn.NestedContractPropertySourceWrappers_ContainingItem
                                                              .Where(wrapper => wrapper.ContainingItem != tablePropertyDefinitionColumn));
            else if (innerObject is INestedContractPropertySourceWrapper nestedContractPropertySourceWrapper)
                parents.Add(nestedContractPropertySourceWrapper.ContainingItem);
        }
    }
}
