/*
 * Wraps a stored record that ties one role to a standard reference's security, and builds both
 * ends as fresh model objects from the stored data on every read. Completing creation registers
 * the role in the shared definitions security. Preparing to delete removes the role there only
 * when no other standard reference still grants it. Delete itself only deletes the stored record.
 * Stored changes to Subject and Security are raised again as property changes.
 */
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

public class ReferenceRight : ModelObject, IReferenceRight
{
	private readonly IPropertiesModelRegistry _registry;

	public ReferenceRight(IReferenceRightData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
		: base(data, subscriptionsManager, registry)
	{
		_registry = registry;
	}

	private IReferenceSecurity Security
	{
		get
		{
			// A new wrapper is built on each get; the setter stores only the wrapped data, so
			// assigning null clears the link.
			return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateStandardReferenceSecurity(Data.Security);
		}
		set
		{
			Data.Security = value?.Data;
		}
	}

	public new IReferenceRightData Data => (IReferenceRightData)base.Data;

	public IRole Subject
	{
		get
		{
			return _registry.SecurityModelRegistry.ModelObjectsFactory.CreateRole(Data.Subject);
		}
		set
		{
			Data.Subject = value?.Data;
		}
	}

	public void CompleteCreate()
	{
		CompleteCreateInner();
	}

	public void PrepareDelete()
	{
		PreparingToDeleteRight();
	}

	public void ResetUniqueColumnsHash()
	{
		// The hash is computed from the pair of subject and security identifiers, so both must be
		// set, and it is written to both hash fields of the record.
		MultiColumnUniquenessHash multiColumnsUniquenessHash = MultiColumnUniquenessHashCalculator.GetMultiColumnsUniquenessHash(new object[] { Subject.Identifier, Security.Identifier });
		Data.Hash = multiColumnsUniquenessHash.Hash;
		Data.BigHash = multiColumnsUniquenessHash.BigHash;
	}

	public new void Delete()
	{
		Data.PrivateDelete();
	}

	protected override void ProcessMemberChangedEvent(string memberName)
	{
		base.ProcessMemberChangedEvent(memberName);
		switch (memberName)
		{
		default:
			return;
		case "Subject":
			break;
		case "Security":
			OnPropertyChanged("Security");
			return;
		}
		OnPropertyChanged("Subject");
	}

	private void CompleteCreateInner()
	{
		AddDefinitionsRight();
	}

	private void AddDefinitionsRight()
	{
		if (Subject != null)
		{
			_registry.DefinitionsSecurity.AddRight(Subject);
		}
	}

	private void RemoveDefinitionsRight()
	{
		_registry.DefinitionsSecurity.RemoveRight(Subject);
	}

	public bool RightMustBeDeleted()
	{
		// Example: if role R has rights on references A and B, preparing to delete A's right finds
		// B's right and returns false, so R stays in the definitions security.
		foreach (IReference allStandardReferences in _registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection)
		{
			if (allStandardReferences.Security != null && allStandardReferences.Security.Rights.Any((IReferenceRight right) => object.Equals(right.Subject, Subject) && !object.Equals(this, right)))
			{
				return false;
			}
		}
		return true;
	}

	private void PreparingToDeleteRight()
	{
		if (RightMustBeDeleted())
		{
			RemoveDefinitionsRight();
		}
	}
}
