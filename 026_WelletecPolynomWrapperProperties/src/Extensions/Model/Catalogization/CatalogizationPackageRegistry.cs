/*
 * Resolves catalog, catalog node, structure item and multi-cataloged item wrappers, either by id
 * through the base GetAbleToHaveIdObject or by wrapping an existing data object through
 * ModelObjectsFactory. Persistent security and right records are built by passing a property
 * dictionary to _objectManager.Create and then wrapping the new data through the factory. The
 * factory also creates the concrete security and right objects, which are wired with setters and
 * not stored through the object manager. Each method that creates a storable right resets its
 * unique columns hash before returning it. AllNodeElements builds its collection member lazily and
 * keeps it behind a weak reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

public class CatalogizationPackageRegistry : ModelRegistry, ICatalogizationPackageRegistry
{
	private readonly IMembersFactory _collectionWrappersFactory;

	/// <summary>
	/// Cache for the AllNodeElements member. It is passed by ref to EnsureStoredCollectionMember,
	/// so that call can fill or replace it while the weak reference still lets it be collected.
	/// </summary>
	private WeakReference<IStoredCollectionMember<IMultiCatalogedItem>> _allNodeElementsMember;

	public ICatalogizationPackageFactory ModelObjectsFactory { get; }

	/// <summary>
	/// The collection is sourced from every IMultiCatalogedItemData instance known to the object
	/// manager and is registered on this registry under the name "AllNodeElements".
	/// </summary>
	public IModelCollection<IMultiCatalogedItem> AllNodeElements => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allNodeElementsMember, _objectManager.AllInstances<IMultiCatalogedItemData>(), this, "AllNodeElements").Collection;

	public CatalogizationPackageRegistry(ICatalogizationPackageFactory modelObjectsFactory, IMembersFactory collectionWrappersFactory, ICoreObjectManager coreObjectManager)
		: base(modelObjectsFactory, coreObjectManager)
	{
		_collectionWrappersFactory = collectionWrappersFactory;
		// The same factory is given to the base as a generic factory and kept here with its
		// catalogization type, which gives access to its specific Create methods.
		ModelObjectsFactory = modelObjectsFactory;
	}

	public ICatalogWithSecurity GetSecuritableCatalog(Guid id)
	{
		// The id lookup is limited to the implementors of the runtime interface. The direct cast
		// throws if the object found has another type, but a null result passes through unchanged.
		return (ICatalogWithSecurity)GetAbleToHaveIdObject(id, ICatalogWithSecurityDataProxy.RunTimeInterface().Implementors);
	}

	public ICatalogWithSecurity GetSecuritableCatalog(ICatalogWithSecurityData data)
	{
		return (ICatalogWithSecurity)ModelObjectsFactory.Create(data);
	}

	public IGroupWithSecurity GetSecuritableCatalogNode(Guid id)
	{
		return (IGroupWithSecurity)GetAbleToHaveIdObject(id, IGroupWithSecurityDataProxy.RunTimeInterface().Implementors);
	}

	public IGroupWithSecurity GetSecuritableCatalogNode(IGroupWithSecurityData data)
	{
		return (IGroupWithSecurity)ModelObjectsFactory.Create(data);
	}

	public IStructureItemWithSecurity GetSecuritableStructureItem(Guid id)
	{
		return (IStructureItemWithSecurity)GetAbleToHaveIdObject(id, IStructureItemWithSecurityDataProxy.RunTimeInterface().Implementors);
	}

	public IStructureItemWithSecurity GetSecuritableStructureItem(IStructureItemWithSecurityData data)
	{
		return (IStructureItemWithSecurity)ModelObjectsFactory.Create(data);
	}

	public IReferenceSecurity GetRefrenceSecurity(IReferenceSecurityData data)
	{
		return ModelObjectsFactory.CreateStandardReferenceSecurity(data);
	}

	public IMultiCatalogedItem GetMultiCatalogedItem(Guid id)
	{
		// Unlike the other id lookups, this one is restricted to a single runtime class and not to
		// the implementors of an interface.
		return (IMultiCatalogedItem)GetAbleToHaveIdObject(id, new IRunTimeClass[1] { MultiCatalogedItemData.RunTimeClass() });
	}

	public IMultiCatalogedItem GetMultiCatalogedItem(IMultiCatalogedItemData data)
	{
		return ModelObjectsFactory.CreateMultiCatalogedItem(data);
	}

	public IEnumerable<IGroupPropertyOwner> RequestAllMultiCatalogedElementFor(IMultiGroup multiGroup)
	{
		// Collects the data of the group together with every multigroup among its child nodes.
		// Union drops duplicates, so a group with two child multigroups yields three data objects.
		List<IMultiGroupData> multiGroupDatas = multiGroup.AllChildNodes.OfType<IMultiGroup>().Union(new IMultiGroup[1] { multiGroup }).Select((IMultiGroup node) => node.Data)
			.ToList();
		// Prefetches the MultiCatalogedElement role for all collected groups in one call, before
		// the role is read on each of them below.
		_objectManager.FetchRoleObjects(multiGroupDatas, MultiGroupData.RoleMultiCatalogedElement);
		// Distinct keeps an element that belongs to several of the groups only once. The query is
		// deferred, so the factory wraps the elements again on each enumeration.
		return from t in multiGroupDatas.SelectMany((IMultiGroupData t) => t.MultiCatalogedElement).Distinct()
			select (IGroupPropertyOwner)ModelObjectsFactory.Create(t);
	}

	public IReferenceRight CreateStandardReferenceRight(IReferenceSecurity referenceSecurity, IRole role)
	{
		// The keys name the stored fields of the new record: the security it belongs to and the
		// role it grants to.
		Dictionary<string, object> props = new Dictionary<string, object>
		{
			{ "Security", referenceSecurity.Data },
			{ "Subject", role.Data }
		};
		ReferenceRightData data = _objectManager.Create<ReferenceRightData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		IReferenceRight referenceRight = ModelObjectsFactory.CreateStandardReferenceRight(data);
		// The hash is reset only after the factory has wrapped the new data.
		referenceRight.ResetUniqueColumnsHash();
		return referenceRight;
	}

	public IGroupSecurityStorable CreateSecuritableCatalogNodeSecurity(IGroupWithSecurity catalogNode)
	{
		Dictionary<string, object> props = new Dictionary<string, object> { { "SecuritableCatalogNode", catalogNode.Data } };
		return ModelObjectsFactory.CreateSecuritableCatalogNodeSecurity(_objectManager.Create<GroupSecurityStorableData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props));
	}

	public IGroupRightStorable CreateSecuritableCatalogNodeRight(ISecurityAccessSubject subject, IGroupSecurityStorable groupSecurityStorable, IStructureRightStorable parentRight)
	{
		Dictionary<string, object> props = new Dictionary<string, object>
		{
			{ "Subject", subject.Data },
			{ "Security", groupSecurityStorable.Data }
		};
		// Without a parent right, the three access flags are left out of props, so the object
		// manager's defaults apply. With a parent right, its values are copied into the new node
		// right.
		if (parentRight != null)
		{
			props.Add("CreatingDeleting", parentRight.CreatingDeleting);
			props.Add("Read", parentRight.Read);
			props.Add("ReadWrite", parentRight.ReadWrite);
		}
		GroupRightStorableData data = _objectManager.Create<GroupRightStorableData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		IGroupRightStorable groupRightStorable = ModelObjectsFactory.CreateSecuritableCatalogNodeRight(data);
		groupRightStorable.ResetUniqueColumnsHash();
		return groupRightStorable;
	}

	public ICatalogRightStorable CreateSecuritableCatalogRight(ICatalogSecurityStorable catalogSecurityStorable, ISecurityAccessSubject subject)
	{
		Dictionary<string, object> props = new Dictionary<string, object>
		{
			{ "Subject", subject.Data },
			{ "Read", true },
			{ "Security", catalogSecurityStorable.Data }
		};
		CatalogRightStorableData data = _objectManager.Create<CatalogRightStorableData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		ICatalogRightStorable catalogRightStorable = ModelObjectsFactory.CreateSecuritableCatalogRight(data);
		catalogRightStorable.ResetUniqueColumnsHash();
		return catalogRightStorable;
	}

	public Guid GetSecuritableElementTag()
	{
		// Returns the same fixed Guid on every call. The string is parsed again each time.
		return Guid.Parse("{78873991-E570-4D2B-B8F6-AE1C60648719}");
	}

	public IGroupConceptRightStorable CreateSecuritableCatalogNodeConceptRight(IStructureConceptSecurity structureConceptSecurity, ISecurityAccessSubject subject)
	{
		Dictionary<string, object> props = new Dictionary<string, object>
		{
			{ "Subject", subject.Data },
			{ "Security", structureConceptSecurity.Data }
		};
		GroupConceptRightStorableData data = _objectManager.Create<GroupConceptRightStorableData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		IGroupConceptRightStorable groupConceptRightStorable = ModelObjectsFactory.CreateSecuritableCatalogNodeConceptRight(data);
		groupConceptRightStorable.ResetUniqueColumnsHash();
		return groupConceptRightStorable;
	}

	public IStructureConceptRight CreateConcreteStructureConceptRight(IStructureConceptSecurity structureConceptSecurity, IStructureRight structureRight)
	{
		// The concept right is created by the factory alone, not through _objectManager, and is
		// then linked to its security and to the structure right it refines.
		IStructureConceptRight concreteStructureConceptRight = ModelObjectsFactory.CreateConcreteStructureConceptRight();
		concreteStructureConceptRight.Security = structureConceptSecurity;
		concreteStructureConceptRight.StructureRight = structureRight;
		return concreteStructureConceptRight;
	}

	public ICatalogSecurity CreateCatalogSecurity(IStructureItemWithSecurity structureItemWithSecurity)
	{
		// Catalog and group security objects are built the same way: the factory creates them and
		// the structure item is assigned afterwards.
		ICatalogSecurity concreteCatalogSecurity = ModelObjectsFactory.CreateConcreteCatalogSecurity();
		concreteCatalogSecurity.StructureItem = structureItemWithSecurity;
		return concreteCatalogSecurity;
	}

	public IGroupSecurity CreateGroupSecurity(IStructureItemWithSecurity structureItemWithSecurity)
	{
		IGroupSecurity concreteGroupSecurity = ModelObjectsFactory.CreateConcreteGroupSecurity();
		concreteGroupSecurity.StructureItem = structureItemWithSecurity;
		return concreteGroupSecurity;
	}

	public Guid GetConceptTag(IConcept concept)
	{
		// A concept's tag is simply its Id, so two concepts share a tag only if they share an Id.
		return concept.Id;
	}

	public IStructureRight CreateCatalogRight(ICatalogSecurity structureSecurity, IStructureRightStorable rightForCreatingProxy)
	{
		IStructureRight catalogRight = ModelObjectsFactory.CreateCatalogRight();
		catalogRight.Security = structureSecurity;
		// RealRight points the catalog right at the stored right that backs it, and Security ties
		// it to the catalog security passed in.
		catalogRight.RealRight = rightForCreatingProxy;
		return catalogRight;
	}

	public IGroupRight CreateGroupRight(IGroupSecurity groupSecurity, IStructureRightStorable rightForCreatingProxy)
	{
		IGroupRight groupRight = ModelObjectsFactory.CreateGroupRight();
		groupRight.Security = groupSecurity;
		groupRight.RealRight = rightForCreatingProxy;
		return groupRight;
	}

	public ICatalogSecurityStorable CreateSecuritableCatalogSecurity(ICatalogWithSecurity catalogWithSecurity)
	{
		// The catalog security record stores the catalog data under "SecuritableCatalog". Unlike
		// the right-creating methods, this one does not reset a unique columns hash.
		Dictionary<string, object> props = new Dictionary<string, object> { { "SecuritableCatalog", catalogWithSecurity.Data } };
		CatalogSecurityStorableData data = _objectManager.Create<CatalogSecurityStorableData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		return ModelObjectsFactory.CreateSecuritableCatalogSecurity(data);
	}

	public IReferenceSecurity CreateStandardReferenceSecurity(IReference reference)
	{
		// The reference security record stores the reference data under "StandardReference" and is
		// wrapped with the same factory call that GetRefrenceSecurity uses.
		Dictionary<string, object> props = new Dictionary<string, object> { { "StandardReference", reference.Data } };
		ReferenceSecurityData data = _objectManager.Create<ReferenceSecurityData>(Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, props);
		return ModelObjectsFactory.CreateStandardReferenceSecurity(data);
	}
}
