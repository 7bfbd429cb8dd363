/*
 * Declares the registry for the scopes package. It exposes the factory for scope behaviors, tree
 * view types and names keyed by ScopesTreeViewKind, and builders for named and fixed owner scopes.
 * It also offers lookups that return owner identifiers, catalog nodes, elements, documents or
 * search queries. Init hands it a properties model registry and a concept request provider, whose
 * interface declares the same generic count method that ends this registry. Most lookups take
 * either a concept or a list of concept ids typed as object.
 */
#pragma warning disable 1591
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// Реестр объектов моделей пакета управления областями действия.
    /// </summary>
    public interface IScopesPackageRegistry : Common.Extensions.Model.IModelRegistry
    {
        /// <summary>
        /// Factory that builds property value owner behaviors and link scope behaviors for a given
        /// scope.
        /// </summary>
        IScopesPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// CreateType builds one such type for a given ScopesTreeViewKind.
        /// </summary>
        IEnumerable<ScopesTreeViewType> TreeViewTypes { get; }

        /// <summary>
        /// The result is a HashSet, so a node reached through several concepts appears only once.
        /// </summary>
        HashSet<IMultiGroup> RequestChildReferenceCatalogNodesWithClassificationItemsWithAnyOfConceptsFor(IGroup group, IList<object> conceptIds);
        HashSet<IMultiGroup> RequestChildDocumentCatalogNodesWithDocumentsWithAnyOfConceptsFor(IDocumentGroup documentGroup, IList<object> conceptIds);
        /// <summary>
        /// Yes/no counterpart of the node queries above, for a single reference catalog node.
        /// </summary>
        bool RequestReferenceCatalogNodeContainsClassificationItemsWithAnyOfConcepts(IGroup group, IList<object> conceptIds);
        bool RequestDocumentCatalogNodeContainsDocumentsWithAnyOfConcepts(IDocumentGroup documentGroup, IList<object> conceptIds);
        void Init(IPropertiesModelRegistry propertiesModelRegistry, IRequestsPropertyValueOwnersWithConceptsProvider requestsPropertyValueOwnersWithConceptsProvider);
        /// <summary>
        /// Takes nodes as IList, so a HashSet from the child node requests must be converted before
        /// it is passed here.
        /// </summary>
        IList<IElement> RequestClassificationItemsFromAnyOfReferenceCatalogNodesAndWithAnyOfConcepts(IList<IMultiGroup> nodesList, IList<object> conceptIds);
        IList<IDocument> RequestDocumentsFromAnyOfDocumentCatalogNodesAndWithAnyOfConcepts(IList<IMultiGroup> nodesList, IList<object> conceptIds);
        /// <summary>
        /// Returns identifiers rather than loaded objects; the per-concept requests below for
        /// documents, files, viewpoints, groups and link instances have the same shape.
        /// </summary>
        IEnumerable<CoreObjectIdentifier> RequestElementsWithConcept(IConcept concept);

        /// <summary>
        /// GetScopeName and CreateType are both keyed by ScopesTreeViewKind, whose values run from
        /// 0 to 3, ManagedScopes through NamedScopes.
        /// </summary>
        string GetScopeName(ScopesTreeViewKind kind);
        ScopesTreeViewType CreateType(ScopesTreeViewKind kind);

        IEnumerable<CoreObjectIdentifier> RequestDocumentsWithConcept(IConcept concept);

        IEnumerable<CoreObjectIdentifier> RequestFilesWithConcept(IConcept concept);
        IEnumerable<CoreObjectIdentifier> RequestViewpointsWithConcept(IConcept concept);

        IEnumerable<CoreObjectIdentifier> RequestGroupsWithConcept(IConcept concept);

        IEnumerable<CoreObjectIdentifier> RequestLinkInstancesWithConcept(IConcept concept);

        /// <summary>
        /// Keyed by a table property definition instead of a concept, and returns row identifiers.
        /// </summary>
        IEnumerable<CoreObjectIdentifier> RequestTablePropertyRowsWithTablePropertyDefinition(ITablePropertyDefinition tablePropertyDefinition);

        #region RequestPropertyValueOwnersWithConcept
        /// <summary>
        /// <para lang="en">Request property value owners with concept.</para>
        /// <para lang="ru">Запросить владельцев значений свойства по концепции.</para>
        /// </summary>
        /// <returns></returns>
        IList<CoreObjectIdentifier> RequestPropertyValueOwnersWithConcept<TPropertyOwner>(IConcept concept)
            where TPropertyOwner : IPropertyOwner;
        #endregion RequestPropertyValueOwnersWithConcept

        /// <summary>
        /// Wraps an existing scope under a caller-supplied name and identifier; the result exposes
        /// the wrapped scope as Scope.
        /// </summary>
        INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IPropertyOwnerScope propertyOwnerScope, string scopeName, CoreObjectIdentifier scopeId);

        /// <summary>
        /// Builds a fixed scope from the given owners, with isOrdered passed through to the scope's
        /// ordering flag.
        /// </summary>
        IFixedPropertyOwnerScope CreateFixedPropertyOwnerScope(IEnumerable<IPropertyOwner> items, bool isOrdered);

        /// <summary>
        /// Same as the overload above, but starts with no items.
        /// </summary>
        IFixedPropertyOwnerScope CreateFixedPropertyOwnerScope(bool isOrdered);

        /// <summary>
        /// Merges two fixed scopes into a fixed scope, unlike IPropertyOwnerScope.Union, which
        /// returns only the general scope interface.
        /// </summary>
        IFixedPropertyOwnerScope UnionFixedPropertyOwnerScopes(IFixedPropertyOwnerScope firstScope, IFixedPropertyOwnerScope secondScope);

        /// <summary>
        /// Returns search queries, not identifiers, for the realizers of a contract; the type
        /// parameters select the owner data type and the contract data type.
        /// </summary>
        IEnumerable<ISearchQuery> RequestRealizersOfConceptQueries<TPropertyValueOwnerData, TContractData>(IContract contract)
            where TPropertyValueOwnerData : IPropertyValueOwnerData where TContractData : IContractData;

        #region RequestCountOfContractRealizationForConceptAndAllSubConcepts

        /// <summary>
        /// <para lang="en">Request count of contract realization for concept and all sub concepts.
        /// </para>
        /// <para lang="ru">Запросить количество реализаций контракта для концепции и всех подконцепций.
        /// </para>
        /// </summary>
        /// <returns></returns>
        /// <typeparam name="TPropertyOwner"></typeparam>
        /// <param name="concept"></param>
        int RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(IConcept concept)
            where TPropertyOwner : IPropertyOwner;

        #endregion RequestCountOfContractRealizationForConceptAndAllSubConcepts
    }
}
#pragma warning restore 1591
