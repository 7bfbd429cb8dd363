/*
 * Abstract base for the collection on the many end of a relation. It is built either for an owning
 * member or directly from a manager and a classifier. It holds the manager, the owner and a lazily
 * created wrapper collection only through weak references, so each of them can read back as null
 * after collection. Change notifications go only to that wrapper, and only when it exists and is a
 * subscriber. Storage, lookup, add, remove and loading are left to subclasses.
 */
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
	internal abstract class ManyEndCollection : IManyEndCollection, IPublisher
	{
		/// <summary>
		/// Starts empty, and only outside references keep the wrapper alive, so it may be recreated
		/// many times over the collection's life.
		/// </summary>
		private readonly WeakReference<ICoreObjectCollection> _wrapperCollection = new(null);

		#region Construction

		protected ManyEndCollection(IManyEndMember owner)
		{
			Classifier = owner.TypeInfo.Classifier;
			// The owner's Owner must be a CoreObject, or the cast throws InvalidCastException.
			_managerReference = ((CoreObject)owner.Owner).Manager.AsWeakReference;
			_ownerReference = new WeakReference<IManyEndMember>(owner);
			OwnerMemberKey = owner.MemberKey;
		}

		protected ManyEndCollection(CoreObjectManager coreObjectManager, IRunTimeClassifier classifier)
		{
			Classifier = classifier;
			_managerReference = coreObjectManager.AsWeakReference;
			// A collection built this way has no owner, so Owner is null and GetObject always
			// returns null.
			_ownerReference = new WeakReference<IManyEndMember>(null);
			OwnerMemberKey = default;
		}

		#endregion Construction

		#region Members

		public IRunTimeClassifier Classifier { get; }

		protected CoreObjectManager Manager => _managerReference.TryGetTarget(out var result) ? result : null;

		public IManyEndMember Owner => _ownerReference.TryGetTarget(out var result) ? result : null;

		public ISubscriptionsManager SubscriptionsManager => Manager.SubscriptionsManager;

		public ICoreObjectCollection GetWrapperCollection(bool canCreate = true)
		{
			// The lock stops two threads from each creating and storing a different wrapper.
			lock (_wrapperCollection)
			{
				if (_wrapperCollection.TryGetTarget(out var result))
					return result;

				// Lets the notification path check for a wrapper without creating one.
				if (!canCreate)
					return null;

				// The wrapper is created around this collection, using the classifier's collection
				// type.
				result = CoreObjectFactory.CreateCollection(Manager, Classifier.ClassifierCollectionType, this);
				_wrapperCollection.SetTarget(result);
				return result;
			}
		}

		public bool CancelNotifications { get; set; }

		public IEnumerable<ISubscriber> Subscribers { get; set; }

		public void EmitEvent(Event anEvent)
		{
			SubscriptionsManager?.EmitEvent(this, anEvent);
		}

		/// <summary>
		/// One shared normal-priority info object is used for every notification.
		/// </summary>
		private static readonly SubscriptionInfo DefaultSubscriptionInfo = new(SubscriptionPriority.Normal);

		protected ICoreObject GetObject(CoreObjectIdentifier id)
		{
			// Checking membership first means an identifier cached by the owner but not in this
			// collection yields null.
			if (!Contains(id))
				return null;

			// Uses the owner's object cache. A missed identifier is fetched from the manager as
			// Required, and a collected owner gives null.
			return ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id, Manager);
		}
		#endregion Members

		#region NotifyCollectionChanged

		internal void NotifyAddCollectionChanged(CoreObjectIdentifier identifier)
		{
			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, identifier));
		}

		internal void NotifyAddRangeCollectionChanged(IList collection)
		{
			// Empty ranges raise no event.
			if (collection.Count == 0)
				return;

			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection));
		}

		internal void NotifyRemoveCollectionChanged(IIdentificable identifier)
		{
			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, identifier));
		}

		internal void NotifyRemoveRangeCollectionChanged(IList collection)
		{
			if (collection.Count == 0)
				return;

			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, collection));
		}

		internal void NotifyReplaceCollectionChanged(IList oldCollection, IList newCollection)
		{
			// The Replace constructor of NotifyCollectionChangedEventArgs takes the new items
			// before the old ones, hence the reversed argument order.
			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newCollection, oldCollection));
		}

		internal void NotifyMoveCollectionChanged(CoreObjectIdentifier reference, int oldIndex, int newIndex)
		{
			// The Move constructor takes the new index before the old one. Example: moving from 2
			// to 0 gives NewStartingIndex 0 and OldStartingIndex 2.
			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, reference, newIndex, oldIndex));
		}

		internal void NotifyResetCollectionChanged()
		{
			NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void NotifyCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// CancelNotifications suppresses every kind of change notification at once.
			if ((e == null) ||
				(CancelNotifications))
				return;

			var requestedEvent = new CollectionChangedEvent(e);
			// Passing false avoids creating a wrapper just to notify it. With no live wrapper, or
			// one that is not a subscriber, the event is silently dropped.
			if (GetWrapperCollection(false) is ISubscriber subscriber)
				SubscriptionsManager.EmitEventToSubscriber(this, subscriber, DefaultSubscriptionInfo, requestedEvent);
		}

		#endregion NotifyCollectionChanged

		#region IManyEndCollection Members

		private readonly WeakReference<CoreObjectManager> _managerReference;
		private readonly WeakReference<IManyEndMember> _ownerReference;

		public DataObjectMemberKey OwnerMemberKey { get; }

		public bool CanEmit { get; set; } = true;

		public bool IsCopy { get; protected set; }

		public abstract void FromDataCollection(DataObjectCollection dataCollection);

		public abstract void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx);

		#endregion IManyEndCollection Members

		#region ICoreObjectCollection Members

		public abstract int RawCount { get; }

		public abstract void InnerClear();

		public abstract bool Any();

		public abstract void Add(CoreObjectIdentifierEx identifier);

		public abstract bool Assign(IReadOnlyCollection<ICoreObject> collection);

		public abstract IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Required);

		public abstract int IndexOf(CoreObjectIdentifier identifier);

		public abstract bool Remove(CoreObjectIdentifier identifier);

		public abstract bool Contains(ICoreObject obj);

		public abstract bool Contains(CoreObjectIdentifier id);

		public abstract IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers();

		public abstract ICoreObject this[int index] { get; }

		public abstract IReadOnlyList<ICoreObject> ToList();

		#endregion ICoreObjectCollection Members

		#region ICollection (не-Generic) Members

		public abstract void Add(ICoreObject obj);

		public abstract void AddRange(IEnumerable<ICoreObject> collection);

		public abstract bool Remove(ICoreObject obj);

		public abstract void RemoveRange(IEnumerable<ICoreObject> collection);

		public abstract int IndexOf(ICoreObject obj);

		public abstract CoreObjectIdentifierEx Move(int oldIndex, int newIndex);

		public abstract ICoreObject this[CoreObjectIdentifier key] { get; }

		public abstract IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.Required);

		#endregion ICollection (не-Generic) Members
	}
}
