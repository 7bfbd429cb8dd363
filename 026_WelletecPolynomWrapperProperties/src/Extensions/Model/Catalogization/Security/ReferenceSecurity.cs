/*
 * Holds the role rights for one standard reference and keeps the access-control manager in step
 * with them. Every listed role gets read-write, non-automatic access to the reference's "Catalogs"
 * member. Each change is passed on to the securities of the reference's catalogs, including its
 * viewpoint and document catalogs. Adding a right grants it directly, while removing one clears
 * all of the reference's rights and grants the remaining ones again before the children
 * recalculate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

public class ReferenceSecurity : ModelObject, IReferenceSecurity
{
	private readonly IMembersFactory _collectionWrappersFactory;

	private readonly IPropertiesModelRegistry _registry;

	/// <summary>
	/// Held weakly and filled on demand by the members factory when Rights is read.
	/// </summary>
	private WeakReference<IStoredCollectionMember<IReferenceRight>> _rightsMember;

	public ReferenceSecurity(IReferenceSecurityData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IAccessControlManager accessControlManager)
		: base(data, subscriptionsManager, registry)
	{
		_registry = registry;
		_collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
		AccessControlManager = accessControlManager;
	}

	private IAccessControlManager AccessControlManager { get; }

	public new IReferenceSecurityData Data => (IReferenceSecurityData)base.Data;

	public IModelCollection<IReferenceRight> Rights => ((IBaseCollectionWrappingMember<IReferenceRight>)_collectionWrappersFactory.EnsureStoredCollectionMember(ref _rightsMember, Data.Rights, this, "Rights")).Collection;

	public IReference Reference
	{
		get
		{
			return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStandardReference(Data.StandardReference);
		}
		set
		{
			Data.StandardReference = value?.Data;
		}
	}

	/// <summary>
	/// Union drops a catalog that appears both in Catalogs and as the viewpoint or document
	/// catalog, so each child security is visited once.
	/// </summary>
	public IEnumerable<IStructureSecurity> ChildrenCatalogSecurities => (from catalog in Reference.Catalogs.Union(new ICatalogWithSecurity[2] { Reference.ViewpointCatalog, Reference.DocumentCatalog })
		select catalog.Security).Cast<IStructureSecurity>();

	public IReferenceRight AddRight(IRole role)
	{
		// Adding is idempotent per role: an existing right with an equal subject is returned and
		// nothing is granted again.
		IReferenceRight referenceRight = Rights.FirstOrDefault((IReferenceRight right) => object.Equals(right.Subject, role));
		if (referenceRight == null)
		{
			IReferenceRight reference = _registry.CatalogizationPackageRegistry.CreateStandardReferenceRight(this, role);
			AddedReferenceRight(reference);
			return reference;
		}
		return referenceRight;
	}

	public void RemoveRight(ISecurityAccessSubject subject)
	{
		IReferenceRight referenceRight = Rights.FirstOrDefault((IReferenceRight right) => object.Equals(right.Subject, subject));
		if (referenceRight != null)
		{
			referenceRight.Delete();
			RemovedReferenceRight();
		}
	}

	/// <summary>
	/// Grants each listed right again without clearing first, then lets every child catalog
	/// security recalculate its own hierarchy, and emits one item-processed event at the end.
	/// </summary>
	public void RecalculateAllRightsWholeHierarchy()
	{
		foreach (IReferenceRight right in Rights)
		{
			AccessControlManager.SetMemberRight(right.Subject, Reference.Data, "Catalogs", new Right(read: true, write: true, auto: false));
		}
		foreach (IStructureSecurity childrenCatalogSecurity in ChildrenCatalogSecurities)
		{
			childrenCatalogSecurity.RecalculateAllRightsWithHierarchy();
		}
		EmitAsyncOperationItemProcessedEvent();
	}

	private void EmitAsyncOperationItemProcessedEvent()
	{
		EmitEvent(new AsyncOperationItemProcessedEvent());
	}

	public bool CurrentUserCanEditReferenceStructure => Reference.Data.GetAccessWrite("Catalogs");

	/// <summary>
	/// The defaults are a single right for the administrators role; calling this again returns the
	/// existing right through AddRight.
	/// </summary>
	public void ApplyStandardReferenceDefaultRights()
	{
		AddRight(_registry.SecurityModelRegistry.AdministratorsRole);
	}

	protected override void ProcessMemberChangedEvent(string memberName)
	{
		base.ProcessMemberChangedEvent(memberName);
		if (memberName == "StandardReference")
		{
			OnPropertyChanged("Reference");
		}
	}

	private void AddedReferenceRight(IReferenceRight right)
	{
		AccessControlManager.SetMemberRight(right.Subject, Reference.Data, "Catalogs", new Right(read: true, write: true, auto: false));
		foreach (IStructureSecurity childrenCatalogSecurity in ChildrenCatalogSecurities)
		{
			childrenCatalogSecurity.AddedReferenceRight(right);
		}
	}

	private void RemovedReferenceRight()
	{
		// This class has no per-subject revoke, so clearing first and then granting again from
		// Rights is what withdraws the removed subject's access.
		RecalculateAllPermissions();
		foreach (IStructureSecurity childrenCatalogSecurity in ChildrenCatalogSecurities)
		{
			childrenCatalogSecurity.RemovedReferenceRight();
		}
	}

	private void RecalculateAllPermissions()
	{
		ClearAllPermissions();
		foreach (IReferenceRight right in Rights)
		{
			AccessControlManager.SetMemberRight(right.Subject, Reference.Data, "Catalogs", new Right(read: true, write: true, auto: false));
		}
	}

	private void ClearAllPermissions()
	{
		AccessControlManager.RemoveAllRights(Reference.Data);
	}
}
