/*
 * Computes one role's effective read and read-write flags on a structure concept. The flags are
 * either inherited from the parent structure right or taken from an optional stored override. The
 * object is transient and publishes its own events: it subscribes to the structure right and the
 * stored override, and raises their Read and ReadWrite changes again as its own. Overriding is
 * controlled through IsOverridden, a calculated member whose reverse derivation creates or removes
 * the stored override in the concept security. OnParentStructureRightChanged trims an override
 * down to what the parent now allows.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

public class StructureConceptRight : IStructureConceptRight, IPublisher, ISubscriptionMember, IStoreable, IIdentificable, ISubscriber
{
	private readonly IPropertiesModelRegistry _registry;

	private IStructureRight _structureRight;

	private IStructureConceptRightStorable _structureConceptRightStorable;

	private ICalculatedMember<bool> _canChangeReadMember;

	private ICalculatedMember<bool> _canChangeReadWriteMember;

	private ICalculatedMember<bool> _isOverriddenMember;

	private ICalculatedMember<bool> _isOverriddenByReferenceAdministratorRightMember;

	private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

	public StructureConceptRight(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
	{
		_registry = registry;
		// Identity comes from the shared id generator under the type name, not from stored data.
		SimpleIdentifier simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("StructureConceptRight");
		TypeId = simpleIdentifier.TypeId;
		ObjectId = simpleIdentifier.Id;
		SubscriptionsManager = subscriptionsManager;
		EventProcessing = EventProcessingHandler;
	}

	public ISubscriptionsManager SubscriptionsManager { get; }

	/// <summary>
	/// Each calculated member is created on first access and cached; the factory receives the
	/// derivation and the function listing the publishers it depends on.
	/// </summary>
	private ICalculatedMember<bool> CanChangeReadMember => _canChangeReadMember ?? (_canChangeReadMember = MembersFactory.CreateCalculatedMember(this, DeriveCanChangeRead, "CanChangeRead", SubscribeCanChangeRead));

	public bool CanChangeRead => CanChangeReadMember.Value;

	private ICalculatedMember<bool> CanChangeReadWriteMember => _canChangeReadWriteMember ?? (_canChangeReadWriteMember = MembersFactory.CreateCalculatedMember(this, DeriveCanChangeReadWrite, "CanChangeReadWrite", SubscribeCanChangeReadWrite));

	public bool CanChangeReadWrite => CanChangeReadWriteMember.Value;

	private ICalculatedMember<bool> IsOverriddenMember => _isOverriddenMember ?? (_isOverriddenMember = MembersFactory.CreateCalculatedMember(this, DeriveIsOverridden, "IsOverridden", SubscribeIsOverridden, ReverseDeriveIsOverridden));

	public bool IsOverridden
	{
		get
		{
			return IsOverriddenMember.Value;
		}
		set
		{
			IsOverriddenMember.Value = value;
		}
	}

	private ICalculatedMember<bool> IsOverriddenByReferenceAdministratorRightMember => _isOverriddenByReferenceAdministratorRightMember ?? (_isOverriddenByReferenceAdministratorRightMember = MembersFactory.CreateCalculatedMember(this, DeriveIsOverriddenByReferenceAdministratorRight, "IsOverriddenByReferenceAdministratorRight", SubscribeIsOverriddenByReferenceAdministratorRight));

	public bool IsOverriddenByReferenceAdministratorRight => IsOverriddenByReferenceAdministratorRightMember.Value;

	public bool Read
	{
		get
		{
			// With an override the stored flag wins; without one the parent's flag is returned,
			// which then requires StructureRight to be set.
			return StructureConceptRightStorable?.Read ?? StructureRight.Read;
		}
		set
		{
			// Assigning the current effective value does nothing, even when it is inherited; any
			// other value throws unless an override exists, so IsOverridden must be set to true
			// first.
			if (value != Read)
			{
				if (!IsOverridden)
				{
					throw new CannotChangeInheritedRightException(StringResources.CannotChangeInheritedRightException);
				}
				StructureConceptRightStorable.Read = value;
				OnPropertyChanged("Read");
			}
		}
	}

	public bool ReadWrite
	{
		get
		{
			return StructureConceptRightStorable?.ReadWrite ?? StructureRight.ReadWrite;
		}
		set
		{
			if (value != ReadWrite)
			{
				if (!IsOverridden)
				{
					throw new CannotChangeInheritedRightException(StringResources.CannotChangeInheritedRightException);
				}
				StructureConceptRightStorable.ReadWrite = value;
				OnPropertyChanged("ReadWrite");
			}
		}
	}

	public IStructureRight StructureRight
	{
		get
		{
			return _structureRight;
		}
		set
		{
			// Only a different right triggers a resubscribe and a change event; the storable
			// setter below does both on every assignment, including the same object.
			if (_structureRight != value)
			{
				_structureRight = value;
				Resubscribe();
				OnPropertyChanged("StructureRight");
			}
		}
	}

	public IStructureConceptRightStorable StructureConceptRightStorable
	{
		get
		{
			return _structureConceptRightStorable;
		}
		set
		{
			_structureConceptRightStorable = value;
			Resubscribe();
			OnPropertyChanged("StructureConceptRightStorable");
		}
	}

	public IStructureConceptSecurity Security { get; set; }

	public ISecurityAccessSubject Subject => StructureRight.Subject;

	public int ObjectId { get; }

	public short TypeId { get; }

	public void OnParentStructureRightChanged()
	{
		// Example: parent Read true, parent ReadWrite false, override ReadWrite true: the
		// override's ReadWrite is set to false and its Read is left as it is.
		if (!StructureRight.ReadWrite)
		{
			IStructureConceptRightStorable structureConceptRightStorable = StructureConceptRightStorable;
			if (structureConceptRightStorable != null && structureConceptRightStorable.ReadWrite)
			{
				StructureConceptRightStorable.ReadWrite = false;
			}
		}
		if (!StructureRight.Read)
		{
			IStructureConceptRightStorable structureConceptRightStorable = StructureConceptRightStorable;
			if (structureConceptRightStorable != null && structureConceptRightStorable.Read)
			{
				StructureConceptRightStorable.Read = false;
			}
		}
	}

	public bool WriteAccess => true;

	private void Resubscribe()
	{
		List<IPublisher> list = new List<IPublisher>();
		if (StructureRight != null)
		{
			list.Add(StructureRight);
		}
		if (StructureConceptRightStorable != null)
		{
			list.Add(StructureConceptRightStorable);
		}
		// Replaces the publisher set with whichever of the two sources exist, at highest priority,
		// so their property events reach EventProcessingHandler.
		this.AssignPublishers(list, new SubscriptionInfo(SubscriptionPriority.Highest));
	}

	private bool DeriveCanChangeRead()
	{
		// Example: overridden but parent Read false gives false, so a flag can only be changed
		// where the parent grants it.
		return IsOverridden && StructureRight.Read;
	}

	private bool DeriveCanChangeReadWrite()
	{
		return IsOverridden && StructureRight.ReadWrite;
	}

	private bool DeriveIsOverridden()
	{
		return DeriveIsOverriddenInner();
	}

	private bool DeriveIsOverriddenByReferenceAdministratorRight()
	{
		// True when the reference security above this concept's structure security lists a right
		// for the same subject; false if any link in that chain is missing.
		return Security?.StructureSecurity?.ReferenceSecurity != null && Security.StructureSecurity.ReferenceSecurity.Rights.Any((IReferenceRight right) => object.Equals(right.Subject, Subject));
	}

	private bool ReverseDeriveIsOverridden(bool value)
	{
		if (value)
		{
			// Turning the override on when one exists keeps it; a new one starts as a copy of the
			// parent's current flags, so the effective values do not change.
			if (StructureConceptRightStorable == null)
			{
				StructureConceptRightStorable = Security.AddRight(StructureRight.Subject);
				StructureConceptRightStorable.Read = StructureRight.Read;
				StructureConceptRightStorable.ReadWrite = StructureRight.ReadWrite;
			}
		}
		else
		{
			// Turning the override off clears the field before removing the stored right, so Read
			// and ReadWrite fall back to the parent.
			StructureConceptRightStorable = null;
			Security.RemoveRight(StructureRight.Subject);
		}
		return true;
	}

	private IList<IPublisher> SubscribeCanChangeRead()
	{
		// Depends on the two member slots, so replacing either source recalculates, and on the
		// parent right itself for its flag changes.
		List<IPublisher> list = new List<IPublisher>
		{
			new MemberProxy(this, "StructureRight"),
			new MemberProxy(this, "StructureConceptRightStorable")
		};
		if (StructureRight != null)
		{
			list.Add(StructureRight);
		}
		return list;
	}

	private IList<IPublisher> SubscribeCanChangeReadWrite()
	{
		List<IPublisher> list = new List<IPublisher>
		{
			new MemberProxy(this, "StructureRight"),
			new MemberProxy(this, "StructureConceptRightStorable")
		};
		if (StructureRight != null)
		{
			list.Add(StructureRight);
		}
		return list;
	}

	private IPublisher SubscribeIsOverridden()
	{
		return new MemberProxy(this, "StructureConceptRightStorable");
	}

	private IList<IPublisher> SubscribeIsOverriddenByReferenceAdministratorRight()
	{
		List<IPublisher> list = new List<IPublisher>();
		if (Security != null)
		{
			IStructureSecurity structureSecurity = Security.StructureSecurity;
			// Both the StructureSecurity slot and the reference rights collection are watched, so
			// adding or removing a reference right or changing StructureSecurity recalculates the
			// flag.
			list.Add(new MemberProxy(Security, "StructureSecurity"));
			if (structureSecurity?.ReferenceSecurity != null)
			{
				list.Add(structureSecurity.ReferenceSecurity.Rights);
			}
		}
		return list;
	}

	private bool DeriveIsOverriddenInner()
	{
		return StructureConceptRightStorable != null;
	}

	public void SignAllDerived()
	{
		// Subscribes all four calculated members at once, creating any that were not yet created.
		CanChangeReadWriteMember.SubscribeValue();
		CanChangeReadMember.SubscribeValue();
		IsOverriddenMember.SubscribeValue();
		IsOverriddenByReferenceAdministratorRightMember.SubscribeValue();
	}

	private void OnPropertyChanged(string propertyName)
	{
		EmitEvent(new PropertyChangedEvent(propertyName));
	}

	private void EventProcessingHandler(IPublisher publisher, ISubscriber? subscriber, SubscriptionInfo info, Event @event)
	{
		EventProcessingHandlerOverride(publisher, @event);
	}

	private void EventProcessingHandlerOverride(IPublisher publisher, Event @event)
	{
		if (@event is PropertyEvent propertyEvent)
		{
			// Checked separately so that an event from either source is handled; only Read and
			// ReadWrite are raised again, and other property names are ignored.
			if (object.Equals(publisher, StructureRight))
			{
				ProcessConcreteStructureRightChangedEvent(propertyEvent.PropertyName);
			}
			if (object.Equals(publisher, StructureConceptRightStorable))
			{
				ProcessStructureConceptRightChangedEvent(propertyEvent.PropertyName);
			}
		}
	}

	private void ProcessConcreteStructureRightChangedEvent(string memberName)
	{
		switch (memberName)
		{
		case "Read":
			OnPropertyChanged("Read");
			break;
		case "ReadWrite":
			OnPropertyChanged("ReadWrite");
			break;
		}
	}

	private void ProcessStructureConceptRightChangedEvent(string memberName)
	{
		switch (memberName)
		{
		case "Read":
			OnPropertyChanged("Read");
			break;
		case "ReadWrite":
			OnPropertyChanged("ReadWrite");
			break;
		}
	}

	public IReadOnlyCollection<IPublisher> Publishers { get; set; }

	public EventProcessing EventProcessing { get; }

	public bool CanEmit
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public IEnumerable<ISubscriber> Subscribers { get; set; }

	public void EmitEvent(Event anEvent)
	{
		SubscriptionsManager?.EmitEvent(this, anEvent);
		// Subscribers are dropped only after the Deleted event has been emitted, so they still
		// receive it.
		if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
		{
			this.UnSubscribeAllSubscribers();
		}
	}

	public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;
}
