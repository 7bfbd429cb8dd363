/*
 * Holds the many-end side of an association for one owner object. A collection, ordered or
 * unordered according to the role's type info, is created lazily and registered with the
 * repository on creation. Fetch fills it on demand, and readers get it through FetchItems under
 * the shared Locker. Reads drop items the session cannot read, and writes check change permission
 * and, for navigable roles, write access before handing each item to the subclass's
 * AddSynchronization or RemoveSynchronization. Events go only to a wrapper collection that already
 * exists and is a subscriber. SetFetched resets the object cache before the member is marked
 * fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
	/// <summary>
	/// Коллекция множественных ассоциативных связей.
	/// </summary>
	internal abstract class ManyEndMember : RoleMember, IManyEndMember, IEnumerable<ICoreObject?>
	{
		#region Queries data

		/// <summary>
		/// Stays null until the InternalItems getter first creates and registers it.
		/// </summary>
		private IManyEndCollection? _internalItems;

		/// <summary>
		/// Cache of resolved core objects for this member; SetFetched resets it, ClearCoreObjects
		/// clears it, and the many-to-many collection resolves its items through it.
		/// </summary>
		public LocalObjectCache ObjectCache { get; } = new();
		#endregion

		/// <summary>
		/// Subclass hook that adds one item, with flags saying whether to track changes and check
		/// access; Add and AddRange reach it through InternalAdd with both flags true, under
		/// Locker.
		/// </summary>
		protected abstract bool AddSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess);

		protected abstract bool RemoveSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess);

		/// <summary>
		/// Methods take this lock inside one another (FetchItems, then InnerFetchItems, then
		/// Fetch); this works because a Monitor lock can be re-entered by the thread that holds it.
		/// </summary>
		protected readonly object Locker = new();

		#region Parts

		protected ManyEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
			: base(owner, typeInfo)
		{
		}
		#endregion

		#region public methods
		public new IRunTimeRole TypeInfo => (IRunTimeRole)base.TypeInfo;

		protected virtual IManyEndCollection CreateInternalItems()
		{
			// The choice depends only on the role's IsOrdered flag.
			if (!TypeInfo.IsOrdered)
				return new UnorderedManyEndCollection(this);
			return new OrderedManyEndCollection(this);
		}

		#region Synchronize Public Methods

		public IManyEndCollection InternalItems
		{
			get
			{
				lock (Locker)
				{
					// The check and creation sit inside the lock, so concurrent first callers
					// create and register a single collection.
					if (_internalItems != null) return _internalItems;
					_internalItems = CreateInternalItems();
					// Registration happens only at creation, so each member's collection is
					// registered once.
					Manager.Repository.RegisterManyEndCollection(_internalItems);
					return _internalItems;
				}
			}
		}

		/// <inheritdoc cref="IManyEndMember.GetPublicCollection" />
		public ICoreObjectCollection GetPublicCollection(bool canCreate = true)
		{
			lock (Locker)
			{
				// canCreate is passed through; EmitEvent passes false so a wrapper is not created
				// just to deliver an event.
				return InternalItems.GetWrapperCollection(canCreate);
			}
		}


		internal void InnerFetchItems(IRunTimeRole role, DataObjectLoadType loadType)
		{
			lock (Locker)
			{
				Fetch(role, loadType);
			}
		}
		public IManyEndCollection FetchItems(DataObjectLoadType loadType)
		{
			lock (Locker)
			{
				// Fetches with this member's own role, then returns the collection that the fetch
				// filled.
				InnerFetchItems(TypeInfo, loadType);
				return InternalItems;
			}
		}

		internal bool CanFetchItem()
		{
			lock (Locker)
			{
				return Owner.CanFetch();
			}
		}
		protected virtual void Fetch(IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.Management)
		{
			lock (Locker)
			{
				try
				{
					// Returns early without calling SetFetched, so a member that could not be read
					// now is tried again on a later call.
					if (!NeedFetch || !AccessRead) return;
					// A transient owner has nothing stored, so it is marked fetched without a
					// load.
					if (!Owner.IsTransient)
					{
						// If the owner cannot fetch, SetFetched is skipped and NeedFetch stays
						// set.
						if (!CanFetchItem()) return;
						Manager.FetchAssociatedObjects(Owner, role, this, loadType);
					}
					SetFetched();
				}
				catch (Exception e)
				{
					// Any failure goes through Global.ExceptionHandler, and the exception it
					// returns is thrown.
					throw Global.ExceptionHandler(e);
				}
			}
		}

		public virtual IEnumerator<ICoreObject?> GetEnumerator()
		{
			// Without read access the result is an empty sequence rather than an exception.
			if (!AccessRead) return Array.Empty<ICoreObject>().Select(t => t).GetEnumerator();
			lock (Locker)
			{

				// The lock is held only while the enumerator is built, not while the caller
				// iterates.
				return
					GetObjects(DataObjectLoadType.Management).GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
		/// <inheritdoc cref="IManyEndMember.ItemsOnItemRightChanged" />
		public virtual void ItemsOnItemRightChanged()
		{
			// A change of rights on an item is reported as a reset of the whole collection,
			// because readers may now see different items.
			this.NotifyResetCollectionChanged();
		}
		#region Synchronize private methods
		private void InternalAdd(ICoreObject reference)
		{
			ArgumentNullException.ThrowIfNull(reference);
			lock (Locker)
			{
				AddSynchronization(reference, true, true);
			}
		}

		private bool InternalRemove(ICoreObject coreObject)
		{
			ArgumentNullException.ThrowIfNull(coreObject);
			lock (Locker)
			{
				var removeSynchronization = RemoveSynchronization(coreObject, true, true);
				return removeSynchronization;
			}
		}

		#endregion

		/// <inheritdoc cref="IManyEndMember.Clear(bool, bool)" />
		public void Clear(bool trackChanges, bool checkAccess)
		{
			// trackChanges decides whether CheckChangeValue runs; checkAccess adds the write
			// check, and only for navigable roles.
			if (trackChanges) CheckChangeValue();
			if (checkAccess && TypeInfo.IsNavigable)
				CheckAccessWrite();
			lock (Locker)
			{
				// Without access checks, every source object is removed, unreadable ones included;
				// with checks, only the readable items from GetObjects are removed, copied by
				// ToList before the loop removes them.
				IReadOnlyList<ICoreObject> sourceObjects =
					!checkAccess
						? InternalItems.GetSourceObjects(DataObjectLoadType.Management)
						: GetObjects(DataObjectLoadType.Management).ToList();
				foreach (var item in sourceObjects)
					RemoveSynchronization(item, trackChanges, checkAccess);
			}
		}
		/// <inheritdoc cref="IManyEndMember.IndexOf(CoreObjectIdentifier)" />
		public virtual int IndexOf(CoreObjectIdentifier identifier)
		{
			lock (Locker)
			{
				// Fetches first so that the index is taken over loaded items.
				var coreObjectCollection = (ICoreObjectCollection)FetchItems(DataObjectLoadType.Management);
				return coreObjectCollection.IndexOf(identifier);
			}
		}
		/// <inheritdoc cref="IManyEndMember.GetIdentifiers()" />
		public virtual IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers()
		{
			lock (Locker)
			{
				if (!AccessRead) return Array.Empty<CoreObjectIdentifierEx>();
				return FetchItems(DataObjectLoadType.Management).GetIdentifiers();
			}
		}
		/// <inheritdoc cref="IManyEndMember.Move(int, int)" />
		public virtual CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
		{

			// Permission checks run before the lock is taken.
			CheckChangeValue();
			if (TypeInfo.IsNavigable) CheckAccessWrite();

			lock (Locker)
			{
				var result = FetchItems(DataObjectLoadType.Management).Move(oldIndex, newIndex);
				// An empty result means nothing moved, so no change is tracked and no notification
				// is sent.
				if (result.IsEmpty) return result;
				// The change is recorded before listeners are told about the move.
				Owner.TrackChangeOrderedManyEndMember(TypeInfo, this, result, oldIndex, newIndex);
				Owner.NotifyMoveCollectionChanged(this, result.Identifier, oldIndex, newIndex);
				return result;
			}
		}
		/// <inheritdoc cref="IManyEndMember.AddRange(IEnumerable{ICoreObject})" />
		public virtual void AddRange(IEnumerable<ICoreObject> collection)
		{
			ArgumentNullException.ThrowIfNull(collection);
			CheckChangeValue();
			if (TypeInfo.IsNavigable)
				CheckAccessWrite();
			// Items are added one by one and the lock is taken per item, so a failure partway
			// leaves the earlier items added.
			foreach (var coreObject in collection)
			{
				InternalAdd(coreObject);
			}
		}
		/// <inheritdoc cref="IManyEndMember.RemoveRange(IEnumerable{ICoreObject})" />
		public virtual void RemoveRange(IEnumerable<ICoreObject> collection)
		{
			ArgumentNullException.ThrowIfNull(collection);
			CheckChangeValue();
			if (TypeInfo.IsNavigable)
				CheckAccessWrite();
			// As in AddRange, each removal is separate; a failure partway keeps the earlier
			// removals.
			foreach (var coreObject in collection)
			{
				InternalRemove(coreObject);
			}
		}
		/// <inheritdoc cref="IManyEndMember.IndexOf(ICoreObject)" />
		public virtual int IndexOf(ICoreObject obj)
		{
			lock (Locker)
			{
				var coreObjectCollection = (ICoreObjectCollection)FetchItems(DataObjectLoadType.Management);
				return coreObjectCollection.IndexOf(obj);
			}
		}

		private bool InternalContains(CoreObjectIdentifier id)
		{
			lock (Locker)
			{
				// When no fetch is pending, the object is transient, or read is denied, the answer
				// comes from FetchItems alone; otherwise items already loaded are checked first,
				// and a fetch happens only if the id is not found.
				if (!NeedFetch || IsTransient || !AccessRead)
					return ((ICoreObjectCollection)FetchItems(DataObjectLoadType.Management)).Contains(id);
				return ((ICoreObjectCollection)InternalItems).Contains(id) ||
					   ((ICoreObjectCollection)FetchItems(DataObjectLoadType.Management)).Contains(id);
			}
		}

		/// <inheritdoc cref="IManyEndMember.Contains(CoreObjectIdentifier)" />
		public virtual bool Contains(CoreObjectIdentifier id)
		{
			lock (Locker)
			{
				// Administration sessions skip the per-item read check.
				if (Manager.AccessControlManager.IsAdministrationSession)
					return InternalContains(id);
				if (!InternalContains(id)) return false;
				// The item must also be readable; a present but unreadable item gives false.
				return FetchItems(DataObjectLoadType.Management)[id].AccessRead;
			}
		}

		/// <inheritdoc cref="IManyEndMember.this(CoreObjectIdentifier)" />
		public virtual ICoreObject? this[CoreObjectIdentifier key]
		{
			get
			{
				// Returns null without read access, as for a missing key.
				if (!AccessRead) return null;
				lock (Locker)
				{
					return ((ICoreObjectCollection)FetchItems(DataObjectLoadType.Management))[key];
				}
			}
		}

		/// <inheritdoc cref="IManyEndMember.GetObjects" />
		public virtual IReadOnlyList<ICoreObject> GetObjects(
			DataObjectLoadType loadType = DataObjectLoadType.Management)
		{
			if (!AccessRead) return Array.Empty<ICoreObject>();
			lock (Locker)
			{
				// The steps are: fetch, compute object rights, compute member rights for
				// always-fetched attributes, prefetch per type for non-admin sessions, then keep
				// readable items.
				var result = ((ICoreObjectCollection)FetchItems(loadType)).GetObjects(loadType);

				Manager.CalculateRightObjects(result);
				
				// Selects the target classifier's attributes flagged IsAlwaysFetch.
				var types = TypeInfo.Classifier.AllMembers.Where(t=> t is IRunTimeAttribute{IsAlwaysFetch:true});
				foreach (var typeInfo in types)
				{
					Manager.CalculateRightMember(result, typeInfo);
				}

				// Administration sessions get the fetched list unfiltered, unreadable items
				// included.
				if (Manager.AccessControlManager.IsAdministrationSession) return result;
				var groupBy = from o in result
					group o by o.TypeInfo;
				foreach (var g in groupBy)
				{
					// The public static PrefetchRightCalculationMembers is looked up by reflection
					// on each item type's ClassifierType and called with that type's group; types
					// without it are skipped.
					var method = g.Key.ClassifierType.GetMethod("PrefetchRightCalculationMembers",
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
					method?.Invoke(null, new object[] {g});
				}
				// Sized to the full result; for example, 10 fetched items with 3 unreadable give a
				// list of 7.
				List<ICoreObject> coreObjects = new(result.Count);
				coreObjects.AddRange(result.Where(t => t.AccessRead));
				return coreObjects;
			}
		}

		/// <inheritdoc cref="IManyEndMember.this(int)" />
		public virtual ICoreObject? this[int index]
		{
			get
			{
				if (!AccessRead) return null;
				lock (Locker)
				{
					return ((ICoreObjectCollection)FetchItems(DataObjectLoadType.Management))[index];
				}
			}
		}

		/// <inheritdoc cref="IManyEndMember.Add(ICoreObject)" />
		public virtual void Add(ICoreObject obj)
		{
			ArgumentNullException.ThrowIfNull(obj);
			CheckChangeValue();
			if (TypeInfo.IsNavigable)
				CheckAccessWrite();
			InternalAdd(obj);
		}
		/// <inheritdoc cref="IManyEndMember.Remove(ICoreObject)" />
		public virtual bool Remove(ICoreObject obj)
		{
			ArgumentNullException.ThrowIfNull(obj);
			CheckChangeValue();
			if (TypeInfo.IsNavigable)
				CheckAccessWrite();

			return InternalRemove(obj);
		}

		/// <inheritdoc cref="IManyEndMember.InnerClear" />
		public virtual void InnerClear()
		{
			// Clears with both change tracking and access checks on.
			Clear(true, true);
		}

		/// <inheritdoc cref="IManyEndMember.CreateDataObjectCollection" />
		public DataObjectCollection CreateDataObjectCollection(int capacity)
		{
			// The capacity is passed through to the data vault unchanged.
			return DataVault.CreateDataObjectCollectionByRole(TypeInfo, capacity);
		}

		/// <inheritdoc cref="IManyEndMember.RawCount" />
		public int RawCount
		{
			get
			{
				if (!AccessRead) return 0;
				// Goes through GetObjects, so it triggers a fetch and counts only readable items
				// outside administration sessions.
				return GetObjects().Count;
			}
		}

		/// <inheritdoc cref="IManyEndMember.Any" />
		public bool Any()
		{
			// Checks the internal collection for a readable item first, and falls back to
			// RawCount, which goes through FetchItems, only if none is found.
			if (InternalItems.GetObjects(DataObjectLoadType.Management).Any(o => o.AccessRead)) return true;
			return RawCount > 0;
		}

		/// <inheritdoc cref="IManyEndMember.Remove(CoreObjectIdentifier)" />
		public virtual bool Remove(CoreObjectIdentifier key)
		{
			CheckChangeValue();
			lock (Locker)
			{
				// An identifier the manager cannot resolve gives false without a removal.
				var coreObject = Manager.GetObject(key, DataObjectLoadType.Management);
				return coreObject != null && Remove(coreObject);
			}
		}
		#endregion

		#region Subscribers

		private void EmitToSubscriber(ISubscriber subscriber, Event anEvent)
		{
			if (anEvent is RightChangedEvent rightChangedEvent)
			{
				// A rights event is forwarded only when the right's value actually changed.
				if (rightChangedEvent.OldRight.Value != rightChangedEvent.NewRight.Value)
					SubscriptionsManager?.EmitEventToSubscriber(this, subscriber, ManyEndSubscriptionInfo, anEvent);
			}
			else
			{
				// Other events are wrapped in a MemberChangedEvent, whose collection args are null
				// unless the event is a CollectionChangedEvent.
				var collectionArgs = (anEvent as CollectionChangedEvent)?.EventArgs;
				MemberChangedEvent mEvent = new(TypeInfo, collectionArgs);
				SubscriptionsManager?.EmitEventToSubscriber(this, subscriber, ManyEndSubscriptionInfo, mEvent);
			}
		}

		public bool CancelNotifications
		{
			get => MemberFlags.CancelNotifications;
			set => MemberFlags.CancelNotifications = value;
		}

		public void EmitEvent(Event anEvent)
		{
			if (CancelNotifications) return;
			// With canCreate false, an event is dropped if no wrapper exists yet or the wrapper is
			// not a subscriber.
			if (InternalItems.GetWrapperCollection(false) is ISubscriber subscriber) EmitToSubscriber(subscriber, anEvent);
		}

		public IEnumerable<ISubscriber>? Subscribers { get; set; }

		public ISubscriptionsManager? SubscriptionsManager => Manager.SubscriptionsManager;

		public bool CanEmit
		{
			// The value always comes from the owner, so the setter ignores what is assigned.
			get => Owner.CanEmit && !Owner.IsDeleted;
			set { }
		}

		public override void SetFetched()
		{
			// The cache is reset whenever the member is marked fetched, before the base class
			// records it.
			ResetCoreObjects();
			base.SetFetched();
		}

		#endregion
		public virtual void ResetCoreObjects()
		{
			ObjectCache.ResetCoreObjects();
		}
		public virtual void ClearCoreObjects()
		{
			ObjectCache.ClearCoreObjects();
		}

		/// <summary>
		/// One static instance with the highest priority is shared by every many-end member.
		/// </summary>
		private static readonly SubscriptionInfo ManyEndSubscriptionInfo = new(SubscriptionPriority.Highest);
	}
}
