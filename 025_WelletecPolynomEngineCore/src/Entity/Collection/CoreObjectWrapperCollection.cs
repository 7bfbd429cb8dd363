/*
 * Gives typed, lock-guarded access to the core objects of a many-end collection. Each operation
 * goes to the collection's owning member when one exists and otherwise to the collection itself.
 * Indexers and enumeration cast stored objects to TCoreObject. Enumeration and list methods return
 * copies taken under the lock, so callers work on snapshots. Events delivered to this instance
 * through EventProcessing are re-published through the object manager's subscriptions manager,
 * with this collection as publisher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;

namespace Welletec.Polynom.Engine.Core.Entity.Collection
{
    /// <summary>
    /// Represents a collection of CoreObjectWrapper instances.
    /// </summary>
    /// <typeparam name="TCoreObject">The type of the core object that must be either a class and implement the <see cref="ICoreObject"/> interface.</typeparam>
    public class CoreObjectWrapperCollection<TCoreObject> : ICoreObjectWrapperCollection<TCoreObject>, ISubscriber
        where TCoreObject : class, ICoreObject
    {
        /// <summary>
        /// Guards the calls into Member or Items. InnerClear and Clear run without it;
        /// Contains(ICoreObject), CanMove and Move take it only through the members they call.
        /// </summary>
        private readonly object _locker = new object();

        public bool CanEmit { get; set; } = true;

        /// <summary>
        /// Both arguments are required and throw ArgumentNullException when null. Member is read
        /// once from collection.Owner and may be null; that single value decides the routing of
        /// every later call.
        /// </summary>
        internal CoreObjectWrapperCollection(IManyEndCollection collection, CoreObjectManager objectManager)
        {
            ObjectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
            Items = collection ?? throw new ArgumentNullException(nameof(collection));

            Member = collection.Owner;
            // Wires incoming subscription events to CollectionChangedHandler, which re-emits them.
            EventProcessing = new EventProcessing(CollectionChangedHandler);
        }

        /// <summary>
        /// When non-null this takes precedence over Items in every dispatch below; it is fixed for
        /// the lifetime of the instance.
        /// </summary>
        private IManyEndMember Member { get; }

        private IManyEndCollection Items { get; }

        private CoreObjectManager ObjectManager { get; }

        /// <summary>
        /// Ignores the publisher, subscriber and subscription info and forwards only the event, so
        /// subscribers see it as coming from this collection.
        /// </summary>
        private void CollectionChangedHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            EmitEvent(anEvent);
        }

        #region ICoreObjectCollection

        /// <inheritdoc />
        public bool Any()
        {
            lock (_locker)
            {
                // Because Member.Any() yields a non-null bool, the ?? fallback to Items is reached
                // only when Member itself is null.
                return Member?.Any() ?? Items.Any();
            }
        }

        /// <inheritdoc />
        public CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
        {
            lock (_locker)
            {
                // Returns the identifier reported by whichever target performed the move;
                // Move(int, Direction) discards it.
                return Member != null ? Member.Move(oldIndex, newIndex) : Items.Move(oldIndex, newIndex);
            }
        }

        /// <inheritdoc/>
        public void InnerClear()
        {
            // Runs without taking _locker.
            if (Member != null)
            {
                Member.InnerClear();
            }
            else
            {
                Items.InnerClear();
            }
        }

        /// <inheritdoc />
        void ICoreObjectCollection.Add(CoreObjectIdentifierEx identifier)
        {
            lock (_locker)
            {
                ((ICoreObjectCollection)(Member?.InternalItems ?? Items)).Add(identifier);
            }
        }

        /// <inheritdoc />
        void ICoreObjectCollection.Add(ICoreObject obj)
        {
            lock (_locker)
            {
                if (Member != null)
                {
                    Member.Add(obj);
                }
                else
                {
                    ((ICoreObjectCollection)Items).Add(obj);
                }
            }
        }

        /// <inheritdoc />
        public void AddRange(IEnumerable<ICoreObject> collection)
        {
            lock (_locker)
            {
                if (Member != null)
                {
                    Member.AddRange(collection);
                }
                else
                {
                    Items.AddRange(collection);
                }
            }
        }

        /// <inheritdoc />
        bool ICoreObjectCollection.Remove(ICoreObject obj)
        {
            lock (_locker)
            {
                // Same ?? pattern as Any: the result comes from Member when it exists, otherwise
                // from Items.
                return Member?.Remove(obj) ?? ((ICoreObjectCollection)Items).Remove(obj);
            }
        }

        /// <inheritdoc />
        /// <remarks>Не использует транзакции. Не проверяет доступность объектов.</remarks>
        public void RemoveRange(IEnumerable<ICoreObject> collection)
        {
            lock (_locker)
            {
                if (Member != null)
                {
                    Member.RemoveRange(collection);
                }
                else
                {
                    Items.RemoveRange(collection);
                }
            }
        }

        /// <inheritdoc />
        int ICoreObjectCollection.IndexOf(ICoreObject obj)
        {
            lock (_locker)
            {
                // Converts the object to an identifier and dispatches through the interface. The
                // lock is taken again on the same thread, which C# lock allows.
                return ((ICoreObjectCollection)this).IndexOf(obj.ToCoreObjectIdentifier());
            }
        }

        ICoreObject ICoreObjectCollection.this[CoreObjectIdentifier key]
        {
            get
            {
                lock (_locker)
                {
                    // The explicit cast throws InvalidCastException if the stored object is not a
                    // TCoreObject; a null result passes through.
                    return (TCoreObject)(Member != null ? Member[key] : ((ICoreObjectCollection)Items)[key]);
                }
            }
        }

        /// <inheritdoc />
        ICoreObject ICoreObjectCollection.this[int index]
        {
            get
            {
                lock (_locker)
                {
                    return Member != null ? Member[index] : ((ICoreObjectCollection)Items)[index];
                }
            }
        }

        /// <inheritdoc />
        public bool Remove(CoreObjectIdentifier key)
        {
            lock (_locker)
            {
                return Member?.Remove(key) ?? ((ICoreObjectCollection)Items).Remove(key);
            }
        }

        /// <inheritdoc />
        public bool Contains(ICoreObject obj)
        {
            // A null object gives false without locking; otherwise the check is made by
            // identifier.
            return obj != null && Contains(obj.Identifier);
        }

        /// <inheritdoc />
        public bool Contains(CoreObjectIdentifier key)
        {
            lock (_locker)
            {
                return Member?.Contains(key) ?? ((ICoreObjectCollection)Items).Contains(key);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers()
        {
            lock (_locker)
            {
                return Member != null ? Member.GetIdentifiers() : Items.GetIdentifiers();
            }
        }

        #endregion ICoreObjectCollection

        #region ICoreObjectWrapperCollection

        /// <inheritdoc />
        public TCoreObject this[int index]
        {
            get
            {
                lock (_locker)
                {
                    return (TCoreObject)(Member != null ? Member[index] : ((ICoreObjectCollection)Items)[index]);
                }
            }
        }

        /// <inheritdoc />
        public TCoreObject this[CoreObjectIdentifier id]
        {
            get
            {
                lock (_locker)
                {
                    return (TCoreObject)(Member != null ? Member[id] : ((ICoreObjectCollection)Items)[id]);
                }
            }
        }

        /// <inheritdoc />
        public int RawCount
        {
            get
            {
                lock (_locker)
                {
                    return Member?.RawCount ?? Items.RawCount;
                }
            }
        }

        /// <inheritdoc />
        public void Add(TCoreObject obj)
        {
            lock (_locker)
            {
                if (Member != null)
                {
                    Member.Add(obj);
                }
                else
                {
                    ((ICoreObjectCollection)Items).Add(obj);
                }
            }
        }

        /// <inheritdoc />
        public void Clear()
        {
            InnerClear();
        }

        /// <inheritdoc />
        public bool Remove(TCoreObject obj)
        {
            lock (_locker)
            {
                return Member?.Remove(obj) ?? ((ICoreObjectCollection)Items).Remove(obj);
            }
        }

        /// <inheritdoc />
        public bool Contains(TCoreObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            lock (_locker)
            {
                // With a member present, the check goes by the object's identifier; without one,
                // the object itself is passed to Items.
                return Member?.Contains(obj.Identifier) ?? ((ICoreObjectCollection)Items).Contains(obj);
            }
        }

        /// <inheritdoc />
        public void CopyTo(TCoreObject[] array, int arrayIndex)
        {
            lock (_locker)
            {
                // Builds a typed snapshot array first. Array.Copy then throws if array is null or
                // too short. For example, 3 items with arrayIndex 2 need an array of length 5 or
                // more.
                var items = Member != null ?
                    Member.GetObjects().Cast<TCoreObject>().ToArray() :
                    ((ICoreObjectCollection)Items).GetObjects().Cast<TCoreObject>().ToArray();

                Array.Copy(items, 0, array, arrayIndex, items.Length);
            }
        }

        /// <inheritdoc />
        public int IndexOf(TCoreObject obj)
        {
            lock (_locker)
            {
                return Member?.IndexOf(obj) ?? ((ICoreObjectCollection)Items).IndexOf(obj);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<ICoreObject> ToList()
        {
            lock (_locker)
            {
                return Member != null ? Member.GetObjects() : ((ICoreObjectCollection)Items).GetObjects();
            }
        }

        /// <inheritdoc />
        public bool CanMove(int index, Direction direction)
        {
            // Home and Up need a predecessor, End and Down a successor; any other value yields
            // false. With RawCount 5: Up at index 0 is false, Down at index 3 is true, and Down at
            // index 4 is false because 4 < 4 fails.
            return direction switch
            {
                Direction.Home or Direction.Up => index > 0,
                Direction.End or Direction.Down => index < RawCount - 1,
                _ => false
            };
        }

        /// <inheritdoc />
        public bool Move(int index, Direction direction)
        {
            // Returns false instead of throwing when the move is not possible, so the switch only
            // sees valid cases.
            if (!CanMove(index, direction))
            {
                return false;
            }

            switch (direction)
            {
                case Direction.Home:
                    // Moves straight to the first position; the identifier from Move(int, int) is
                    // dropped.
                    Move(index, 0);
                    break;
                case Direction.Up:
                    // Swaps with the previous neighbour; for example, index 2 goes to 1.
                    Move(index, index - 1);
                    break;
                case Direction.End:
                    // Targets the last position, read through RawCount. With 5 items, index 3 goes
                    // to 4.
                    Move(index, RawCount - 1);
                    break;
                case Direction.Down:
                    // Swaps with the next neighbour; for example, index 2 goes to 3.
                    Move(index, index + 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }

            return true;
        }

        /// <inheritdoc />
        public IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Access)
        {
            lock (_locker)
            {
                // The load type is passed on unchanged and defaults to Access.
                return Member != null ? Member.GetObjects(loadType) : ((ICoreObjectCollection)Items).GetObjects(loadType);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<TCoreObject> GetCoreObjects()
        {
            lock (_locker)
            {
                // Uses the default load type of GetObjects.
                var items = Member != null ? Member.GetObjects() : ((ICoreObjectCollection)Items).GetObjects();

                // The list is pre-sized from the snapshot count. Each element is cast, so a
                // non-TCoreObject element throws during AddRange.
                var list = new List<TCoreObject>(items.Count);
                list.AddRange(items.Cast<TCoreObject>());

                return list;
            }
        }

        /// <inheritdoc />
        public IEnumerator<TCoreObject> GetEnumerator()
        {
            lock (_locker)
            {
                var items = Member != null ? Member.GetObjects() : ((ICoreObjectCollection)Items).GetObjects();

                var list = new List<TCoreObject>(items.Count);
                list.AddRange(items.Cast<TCoreObject>());

                // The enumerator walks a copy built under the lock. Later changes to the
                // collection do not affect an enumeration in progress, and iterating does not hold
                // the lock.
                return list.GetEnumerator();
            }
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator reuses the typed snapshot.
            return GetEnumerator();
        }

        #endregion ICoreObjectWrapperCollection

        #region Совместимость

        /// <inheritdoc />
        public int IndexOf(CoreObjectIdentifier identifier)
        {
            lock (_locker)
            {
                // Looks up the position by identifier, using the same member-first routing as the
                // other lookups.
                return Member?.IndexOf(identifier) ?? ((ICoreObjectCollection)Items).IndexOf(identifier);
            }
        }

        #endregion Совместимость

        #region ISubscriptionMember

        /// <inheritdoc />
        public ISubscriptionsManager SubscriptionsManager => ObjectManager?.SubscriptionsManager;

        /// <inheritdoc />
        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <inheritdoc />
        public void EmitEvent(Event anEvent)
        {
            // Publishes with this instance as sender. If the object manager has no subscriptions
            // manager, the event is silently dropped.
            SubscriptionsManager?.EmitEvent(this, anEvent);
        }

        /// <inheritdoc />
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <inheritdoc />
        public EventProcessing EventProcessing { get; }

        #endregion ISubscriptionMember

        #region IPublisherEnumerable<TCoreObject>

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count => RawCount;

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        #endregion IPublisherEnumerable<TCoreObject>
    }
}
