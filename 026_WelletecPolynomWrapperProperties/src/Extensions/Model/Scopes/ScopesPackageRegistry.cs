/*
 * Answers concept-based questions about the model by building joined queries through the inherited
 * object manager: which catalog nodes, elements, documents, files, groups, link instances, table
 * rows or viewpoints realize a concept, directly or through a sub-concept. Query rows are wrapped
 * into model objects by the factories of sibling registries reached through the properties model
 * registry. The class also creates property owner scopes and lists the scope tree view types. The
 * constructor stores only the factory, so Init must run before any method that reads the
 * properties model registry or the optional provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

public class ScopesPackageRegistry : ModelRegistry, IScopesPackageRegistry
{
	/// <summary>
	/// Set only by Init and null until then; the catalog, element, document and scope methods
	/// dereference it.
	/// </summary>
	private IPropertiesModelRegistry _propertiesModelRegistry;

	/// <summary>
	/// Optional extension point set by Init; may be null, and both methods that use it check for
	/// that before adding its queries or counts.
	/// </summary>
	private IRequestsPropertyValueOwnersWithConceptsProvider _requestsPropertyValueOwnersWithConceptsProvider;

	/// <summary>
	/// Keeps the factory with its scope-specific type, while the base constructor receives the same
	/// instance cast to the general factory interface.
	/// </summary>
	public IScopesPackageFactory ModelObjectsFactory { get; }

	public ScopesPackageRegistry(ICoreObjectManager objectManager, IScopesPackageFactory modelObjectsFactory)
		: base((IModelObjectsFactory)modelObjectsFactory, objectManager)
	{
		ModelObjectsFactory = modelObjectsFactory;
	}

	/// <summary>
	/// Joins each group to its child elements and their realized concepts, keeps rows whose concept
	/// id is in conceptIds and whose parent node is the given group, and wraps each matching group
	/// as a reference catalog node. The result holds only direct children of the group that have at
	/// least one matching element.
	/// </summary>
	public HashSet<IMultiGroup> RequestChildReferenceCatalogNodesWithClassificationItemsWithAnyOfConceptsFor(IGroup group, IList<object> conceptIds)
	{
		return new HashSet<IMultiGroup>((from t in _objectManager.Select(typeof(GroupData)).Join(typeof(ElementData)).On(typeof(GroupData), "ChildElements").Join(typeof(ConceptData)).On(typeof(ElementData), "RealizedContract").Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds).Where(typeof(GroupData), "ParentNode", ComparisonMethod.Equal, (object)@group.Id)
			.Execute<GroupData>(DataObjectLoadType.Full)
			select _propertiesModelRegistry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferenceCatalogNode(t)));
	}

	/// <summary>
	/// Same join and filter as the reference catalog variant, but over document groups and their
	/// child documents. The rows are wrapped by the documents registry factory.
	/// </summary>
	public HashSet<IMultiGroup> RequestChildDocumentCatalogNodesWithDocumentsWithAnyOfConceptsFor(IDocumentGroup documentGroup, IList<object> conceptIds)
	{
		return new HashSet<IMultiGroup>((from t in _objectManager.Select(typeof(DocumentGroupData)).Join(typeof(DocumentData)).On(typeof(DocumentGroupData), "ChildElements").Join(typeof(ConceptData)).On(typeof(DocumentData), "RealizedContract").Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds).Where(typeof(DocumentGroupData), "ParentNode", ComparisonMethod.Equal, (object)documentGroup.Id)
			.Execute<DocumentGroupData>(DataObjectLoadType.Full)
			select _propertiesModelRegistry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocumentCatalogNode(t)));
	}

	/// <summary>
	/// The query is restricted to the group's own id, so the result is either empty or contains
	/// that group's data. Contains then turns it into a bool: true only when the group itself has a
	/// child element realizing one of the concepts.
	/// </summary>
	public bool RequestReferenceCatalogNodeContainsClassificationItemsWithAnyOfConcepts(IGroup group, IList<object> conceptIds)
	{
		return _objectManager.Select(typeof(GroupData)).Join(typeof(ElementData)).On(typeof(GroupData), "ChildElements").Join(typeof(ConceptData)).On(typeof(ElementData), "RealizedContract")
			.Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds)
			.Where(typeof(GroupData), "Id", ComparisonMethod.Equal, (object)group.Id)
			.Execute<GroupData>(DataObjectLoadType.Full)
			.Contains<IGroupData>(group.Data);
	}

	/// <summary>
	/// Document counterpart of the check above: true only when the document group's own data comes
	/// back from the id-restricted query.
	/// </summary>
	public bool RequestDocumentCatalogNodeContainsDocumentsWithAnyOfConcepts(IDocumentGroup documentGroup, IList<object> conceptIds)
	{
		return _objectManager.Select(typeof(DocumentGroupData)).Join(typeof(DocumentData)).On(typeof(DocumentGroupData), "ChildElements").Join(typeof(ConceptData)).On(typeof(DocumentData), "RealizedContract")
			.Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds)
			.Where(typeof(DocumentGroupData), "Id", ComparisonMethod.Equal, (object)documentGroup.Id)
			.Execute<DocumentGroupData>(DataObjectLoadType.Full)
			.Contains<IDocumentGroupData>(documentGroup.Data);
	}

	/// <summary>
	/// Projects the node ids into an object list so they can be used with the In comparison. An
	/// element qualifies when its owner node is one of the given nodes and its realized contract is
	/// one of the concepts.
	/// </summary>
	public IList<IElement> RequestClassificationItemsFromAnyOfReferenceCatalogNodesAndWithAnyOfConcepts(IList<IMultiGroup> nodesList, IList<object> conceptIds)
	{
		return (from t in _objectManager.Select(typeof(ElementData)).Join(typeof(GroupData)).On(typeof(ElementData), "OwnerNode").Join(typeof(ConceptData)).On(typeof(ElementData), "RealizedContract")
			.Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds)
			.Where(typeof(GroupData), "Id", ComparisonMethod.In, (object)nodesList.Select((IMultiGroup t) => (object)t.Id).ToList())
			.Execute<ElementData>(DataObjectLoadType.Full)
			select _propertiesModelRegistry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateElement(t)).ToList();
	}

	/// <summary>
	/// Same as the element variant, but selects documents by their owning document group and wraps
	/// them with the documents factory.
	/// </summary>
	public IList<IDocument> RequestDocumentsFromAnyOfDocumentCatalogNodesAndWithAnyOfConcepts(IList<IMultiGroup> nodesList, IList<object> conceptIds)
	{
		return (from t in _objectManager.Select(typeof(DocumentData)).Join(typeof(DocumentGroupData)).On(typeof(DocumentData), "OwnerNode").Join(typeof(ConceptData)).On(typeof(DocumentData), "RealizedContract")
			.Where(typeof(ConceptData), "Id", ComparisonMethod.In, (object)conceptIds)
			.Where(typeof(DocumentGroupData), "Id", ComparisonMethod.In, (object)nodesList.Select((IMultiGroup t) => (object)t.Id).ToList())
			.Execute<DocumentData>(DataObjectLoadType.Full)
			select _propertiesModelRegistry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocument(t)).ToList();
	}

	public IEnumerable<CoreObjectIdentifier> RequestElementsWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<ElementData>(concept);
	}

	/// <summary>
	/// Gathers one pair of queries for each owner data type whose model type is assignable to
	/// TPropertyOwner. For example, with TPropertyOwner = Element,
	/// typeof(Element).IsAssignableFrom(typeof(Element)) is true, so the ElementData queries are
	/// added. Another branch is added only if its model type is also assignable to Element.
	/// </summary>
	public IList<CoreObjectIdentifier> RequestPropertyValueOwnersWithConcept<TPropertyOwner>(IConcept concept) where TPropertyOwner : IPropertyOwner
	{
		List<ISearchQuery> list = new List<ISearchQuery>();
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.File)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<FileData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Group)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<GroupData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Document)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<DocumentData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Element)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<ElementData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(LinkInstance)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<LinkInstanceData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<TablePropertyRowData, ConceptData>(concept));
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Viewpoint)))
		{
			list.AddRange(RequestRealizersOfConceptQueries<ViewpointData, ConceptData>(concept));
		}
		// Lets an external provider add queries for owner kinds this registry does not cover.
		if (_requestsPropertyValueOwnersWithConceptsProvider != null)
		{
			list.AddRange(_requestsPropertyValueOwnersWithConceptsProvider.RequestPropertyValueOwnersWithConcept<TPropertyOwner>(concept));
		}
		// Each query is executed in list order and the ids are concatenated without removing
		// repeats.
		List<CoreObjectIdentifier> ownerIds = new List<CoreObjectIdentifier>();
		foreach (ISearchQuery item in list)
		{
			ownerIds.AddRange(item.Execute());
		}
		return ownerIds;
	}

	public INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IPropertyOwnerScope propertyOwnerScope, string scopeName, CoreObjectIdentifier scopeId)
	{
		return new NamedPropertyOwnerScope(_propertiesModelRegistry, propertyOwnerScope, scopeName, scopeId);
	}

	/// <summary>
	/// Scope built from a given set of owners; isOrdered is passed through to the scope unchanged.
	/// </summary>
	public IFixedPropertyOwnerScope CreateFixedPropertyOwnerScope(IEnumerable<IPropertyOwner> items, bool isOrdered)
	{
		return new FixedPropertyOwnerScope(_propertiesModelRegistry, items, isOrdered);
	}

	public IFixedPropertyOwnerScope CreateFixedPropertyOwnerScope(bool isOrdered)
	{
		// Passes null items, so the scope starts without any owners supplied.
		return CreateFixedPropertyOwnerScope(null, isOrdered);
	}

	/// <summary>
	/// Builds a new scope from both inputs rather than changing either one.
	/// </summary>
	public IFixedPropertyOwnerScope UnionFixedPropertyOwnerScopes(IFixedPropertyOwnerScope firstScope, IFixedPropertyOwnerScope secondScope)
	{
		return new FixedPropertyOwnerScope(_propertiesModelRegistry, firstScope, secondScope);
	}

	public IEnumerable<CoreObjectIdentifier> RequestDocumentsWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<DocumentData>(concept);
	}

	public IEnumerable<CoreObjectIdentifier> RequestFilesWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<FileData>(concept);
	}

	public IEnumerable<CoreObjectIdentifier> RequestViewpointsWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<ViewpointData>(concept);
	}

	public IEnumerable<CoreObjectIdentifier> RequestGroupsWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<GroupData>(concept);
	}

	public IEnumerable<CoreObjectIdentifier> RequestLinkInstancesWithConcept(IConcept concept)
	{
		return RequestRealizersOfConcept<LinkInstanceData>(concept);
	}

	/// <summary>
	/// Matches rows whose contract realization points directly at the definition id. There is no
	/// sub-concept step here, unlike the concept queries.
	/// </summary>
	public IEnumerable<CoreObjectIdentifier> RequestTablePropertyRowsWithTablePropertyDefinition(ITablePropertyDefinition tablePropertyDefinition)
	{
		List<CoreObjectIdentifier> list = new List<CoreObjectIdentifier>();
		list.AddRange(_objectManager.Select(typeof(TablePropertyRowData)).Join(typeof(ContractRealizationData)).On("ContractRealizer", typeof(TablePropertyRowData), "Id").Where(typeof(ContractRealizationData), "RealizedContract", ComparisonMethod.Equal, (object)tablePropertyDefinition.Id)
			.Execute());
		return list;
	}

	/// <summary>
	/// Runs two queries and concatenates their ids. The first returns T rows that directly realize
	/// the concept. The second returns T rows realizing any concept whose ConceptToConceptData
	/// entry lists this concept among AllSuperConcepts. Both are executed immediately, and no
	/// repeats are removed.
	/// </summary>
	public IEnumerable<CoreObjectIdentifier> RequestRealizersOfConcept<T>(IConcept concept) where T : IPropertyValueOwnerData
	{
		List<CoreObjectIdentifier> list = new List<CoreObjectIdentifier>();
		list.AddRange(_objectManager.Select(typeof(T)).Join(typeof(ContractRealizationData)).On("ContractRealizer", typeof(T), "Identifier").Where(typeof(ContractRealizationData), "RealizedContract", ComparisonMethod.Equal, (object)concept.Id)
			.Execute());
		list.AddRange(_objectManager.Select(typeof(T)).Join(typeof(ContractRealizationData)).On("ContractRealizer", typeof(T), "Identifier").Join(typeof(ConceptData)).On(typeof(ContractRealizationData), "RealizedContract")
			.Join(typeof(ConceptToConceptData)).On("AllSubConcepts", typeof(ConceptData), "Id")
			.Where(typeof(ConceptToConceptData), "AllSuperConcepts", ComparisonMethod.Equal, (object)concept.Id)
			.Execute());
		return list;
	}

	/// <summary>
	/// Returns the two queries without executing them, so callers can combine them with others and
	/// run them later.
	/// </summary>
	public IEnumerable<ISearchQuery> RequestRealizersOfConceptQueries<TPropertyValueOwnerData, TContractData>(IContract contract) where TPropertyValueOwnerData : IPropertyValueOwnerData where TContractData : IContractData
	{
		// Picks the joined contract table. The checks run in order and the second wins when both
		// match. For example, TContractData = IContractData is assignable from both ConceptData
		// and TablePropertyDefinitionData, so type ends up as TablePropertyDefinitionData.
		Type type = null;
		if (typeof(TContractData).IsAssignableFrom(typeof(ConceptData)))
		{
			type = typeof(ConceptData);
		}
		if (typeof(TContractData).IsAssignableFrom(typeof(TablePropertyDefinitionData)))
		{
			type = typeof(TablePropertyDefinitionData);
		}
		List<ISearchQuery> list = new List<ISearchQuery>();
		// Direct realizers: the contract realization references the contract's identifier itself.
		ISearchQuery directRealizersQuery = _objectManager.Select(typeof(TPropertyValueOwnerData)).Join(typeof(ContractRealizationData)).On("ContractRealizer", typeof(TPropertyValueOwnerData), "Identifier")
			.Where(typeof(ContractRealizationData), "RealizedContract", ComparisonMethod.Equal, (object)contract.Identifier);
		// Indirect realizers: joins through the contract table to the closure table and keeps rows
		// where the given contract is one of the super concepts.
		ISearchQuery subConceptRealizersQuery = _objectManager.Select(typeof(TPropertyValueOwnerData)).Join(typeof(ContractRealizationData)).On("ContractRealizer", typeof(TPropertyValueOwnerData), "Identifier")
			.Join(type).On(typeof(ContractRealizationData), "RealizedContract")
			.Join(typeof(ConceptToConceptData)).On("AllSubConcepts", type, "Identifier")
			.Where(typeof(ConceptToConceptData), "AllSuperConcepts", ComparisonMethod.Equal, (object)contract.Identifier);
		list.Add(directRealizersQuery);
		list.Add(subConceptRealizersQuery);
		return list;
	}

	/// <summary>
	/// Count counterpart of the owner-id query. It uses SelectContractRealizers over the concept
	/// together with all its sub-concepts, one branch per assignable owner type. For example, with
	/// TPropertyOwner = Group and three group realizers, the count is 3 plus whatever the provider
	/// adds.
	/// </summary>
	public int RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(IConcept concept) where TPropertyOwner : IPropertyOwner
	{
		int count = 0;
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.File)))
		{
			count += _objectManager.SelectContractRealizers<FileData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Group)))
		{
			count += _objectManager.SelectContractRealizers<GroupData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Document)))
		{
			count += _objectManager.SelectContractRealizers<DocumentData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Element)))
		{
			count += _objectManager.SelectContractRealizers<ElementData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(LinkInstance)))
		{
			count += _objectManager.SelectContractRealizers<LinkInstanceData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Viewpoint)))
		{
			count += _objectManager.SelectContractRealizers<ViewpointData>(concept.SelfAndAllSubConcepts).Count();
		}
		if (_requestsPropertyValueOwnersWithConceptsProvider != null)
		{
			count += _requestsPropertyValueOwnersWithConceptsProvider.RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(concept);
		}
		return count;
	}

	/// <summary>
	/// Must be called after construction and before the query or scope methods that use these two
	/// references. The provider may be passed as null.
	/// </summary>
	public void Init(IPropertiesModelRegistry propertiesModelRegistry, IRequestsPropertyValueOwnersWithConceptsProvider requestsPropertyValueOwnersWithConceptsProvider)
	{
		_propertiesModelRegistry = propertiesModelRegistry;
		_requestsPropertyValueOwnersWithConceptsProvider = requestsPropertyValueOwnersWithConceptsProvider;
	}

	/// <summary>
	/// A new read-only list is built on every access, always in the order References, Concepts,
	/// NamedScopes, ManagedScopes.
	/// </summary>
	public IEnumerable<ScopesTreeViewType> TreeViewTypes => new List<ScopesTreeViewType>
	{
		CreateType(ScopesTreeViewKind.References),
		CreateType(ScopesTreeViewKind.Concepts),
		CreateType(ScopesTreeViewKind.NamedScopes),
		CreateType(ScopesTreeViewKind.ManagedScopes)
	}.AsReadOnly();

	/// <summary>
	/// Kinds other than the four handled ones map to an empty string.
	/// </summary>
	public string GetScopeName(ScopesTreeViewKind kind)
	{
		return kind switch
		{
			ScopesTreeViewKind.Concepts => StringResources.Concepts, 
			ScopesTreeViewKind.References => StringResources.References, 
			ScopesTreeViewKind.NamedScopes => StringResources.NamedScopes, 
			ScopesTreeViewKind.ManagedScopes => StringResources.ManagedScopes, 
			_ => "", 
		};
	}

	/// <summary>
	/// Pairs the kind with its display name from GetScopeName.
	/// </summary>
	public ScopesTreeViewType CreateType(ScopesTreeViewKind kind)
	{
		return new ScopesTreeViewType(GetScopeName(kind), kind);
	}
}
