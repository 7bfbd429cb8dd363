/*
 * Buffers change notifications and delivers them later in one pass. The Notify* methods record
 * entries in per-kind dictionaries keyed by owner identifier and member index, and merge repeats
 * where the kind allows it. Emit then resolves each owner through the CoreObjectManager and raises
 * events on the owner object or on its many-end member. Value and collection changes go out first,
 * then moves, then right changes, then object state events. Emit leaves the buffers filled, so
 * Clear must run before the helper collects a new batch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.DataLayer;

namespace Welletec.Polynom.Engine.Core.Entity.Helpers
{
    internal sealed class EventHelper
    {
        /// <summary>
        /// Items added to a collection member, keyed by owner id and member index; each call
        /// appends one identifier, duplicates included.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, List<CoreObjectIdentifier>> _addEvents;
        /// <summary>
        /// Prebuilt collection events, the Reset events recorded by NotifyResetCollectionChanged,
        /// per owner member; they are emitted on the owner object.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, List<Event>> _collectionChanged;
        /// <summary>
        /// Net right change per member: the first old right and the latest differing new right.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, (Right oldRight, Right newRight)> _memberRightChangedEvents;
        /// <summary>
        /// Move records per collection member, replayed in the order they were recorded.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, List<MoveItemData>> _moveEvents;
        /// <summary>
        /// State-changed events per object, emitted on the object itself when it is a publisher.
        /// </summary>
        private readonly Dictionary<IIdentificable, List<Event>> _objectEvents;
        /// <summary>
        /// Removed items per collection member; the counterpart of _addEvents.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, List<CoreObjectIdentifier>> _removeEvents;
        /// <summary>
        /// Net right change per object, with Key as the first old right and Value as the latest new
        /// right.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, KeyValuePair<Right, Right>> _rightChangedEvents;
        /// <summary>
        /// Objects whose source-link right changed; being a set, repeated notifications for one
        /// object collapse into one.
        /// </summary>
        private readonly HashSet<CoreObjectIdentifier> _sourceLinkRightChangedEvents;
        /// <summary>
        /// Latest value-changed event per member; a later change to the same member replaces the
        /// entry, so each member emits at most one event.
        /// </summary>
        private readonly Dictionary<DataObjectMemberKey, Event> _valueChanged;

        public EventHelper(CoreObjectManager manager)
        {
            _addEvents = [];
            _collectionChanged = [];
            _memberRightChangedEvents = [];
            _moveEvents = [];
            _objectEvents = [];
            _removeEvents = [];
            _rightChangedEvents = [];
            _sourceLinkRightChangedEvents = [];
            _valueChanged = [];
            Manager = manager;
        }

        /// <summary>
        /// Used only at emit time, to resolve owners by identifier and to look up runtime classes.
        /// </summary>
        private CoreObjectManager Manager { get; }
        /// <summary>
        /// Appends to the publisher's list and creates the list on first use, so each publisher's
        /// events keep their insertion order.
        /// </summary>
        private static void AddMemberEvent(Dictionary<IPublisher, List<Event>> events, IPublisher publisher, Event eventItem)
        {
            if (!events.TryGetValue(publisher, out List<Event>? values))
            {
                values = [];
                events.Add(publisher, values);
            }

            values.Add(eventItem);
        }

        private void CreateValueChangedEvent(Dictionary<IPublisher, List<Event>> events)
        {
            foreach (KeyValuePair<DataObjectMemberKey, Event> @event in _valueChanged)
            {
                // The owner is resolved with the DataBase load type; if it cannot be resolved, its
                // recorded event is not emitted.
                ICoreObject? @object = Manager.GetObject(@event.Key.OwnerId, false, DataObjectLoadType.DataBase);

                if (@object != null)
                {
                    AddMemberEvent(events, @object, @event.Value);
                }
            }
        }

        private void AddCollectionChangedEvent(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member, NotifyCollectionChangedEventArgs e)
        {
            // The key combines owner id with member index, so each member of an owner gathers its
            // own list.
            DataObjectMemberKey key = new(ownerId, member.Index);

            if (!_collectionChanged.TryGetValue(key, out List<Event>? events))
            {
                events = [];
                _collectionChanged.Add(key, events);
            }

            events.Add(new CollectionChangedEvent(e));
        }

        private void CreateCollectionChangedEvent(Dictionary<IPublisher, List<Event>> events)
        {
            foreach (var @event in _collectionChanged)
            {
                // Every recorded event goes to the owner object, never to a many-end member.
                ICoreObject? @object = Manager.GetObject(@event.Key.OwnerId, false, DataObjectLoadType.DataBase);

                if (@object != null)
                {
                    foreach (var termitEvent in @event.Value)
                    {
                        AddMemberEvent(events, @object, termitEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one batched event per owner member from an identifier list: three adds to one
        /// member become a single Add event carrying all three identifiers.
        /// </summary>
        private void CreateCollectionChangedEvent(Dictionary<IPublisher, List<Event>> events,
            Dictionary<DataObjectMemberKey, List<CoreObjectIdentifier>> source, NotifyCollectionChangedAction action)
        {
            foreach (KeyValuePair<DataObjectMemberKey, List<CoreObjectIdentifier>> @event in source)
            {
                // Resolved with the Default load type, unlike value and reset events.
                ICoreObject? @object = Manager.GetObject(@event.Key.OwnerId, false, DataObjectLoadType.Default);

                if (@object != null)
                {
                    // The lookup result is ignored; a missing class leaves runTimeClass null,
                    // which sends the event through the else branch to the owner.
                    _ = Manager.ModelManager.TryGetClass(@event.Key.OwnerId.TypeId, out IRunTimeClass? runTimeClass);

                    // Multi-valued roles publish on the object's many-end member so that listeners
                    // of that collection receive the event; any other member publishes on the
                    // owner.
                    if ((runTimeClass?[(int) @event.Key.Index] is IRunTimeRole role) && role.IsMultiple)
                    {
                        IPublisher publisher = ((CoreObject) @object).GetManyEndMember(role);
                        List<CoreObjectIdentifier> items = @event.Value;

                        // Skips empty lists, which would otherwise produce an event with no items.
                        if (items.Count > 0)
                        {
                            NotifyCollectionChangedEventArgs e = new(action, items);
                            AddMemberEvent(events, publisher, new CollectionChangedEvent(e));
                        }
                    }
                    else
                    {
                        IPublisher publisher = @object;
                        List<CoreObjectIdentifier> items = @event.Value;

                        if (items.Count > 0)
                        {
                            NotifyCollectionChangedEventArgs e = new(action, items);
                            AddMemberEvent(events, publisher, new CollectionChangedEvent(e));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers value, reset, add and remove events into one per-publisher map before emitting.
        /// For each publisher its events therefore go out in that kind order: value changes,
        /// resets, adds, then removes.
        /// </summary>
        private void EmitChangedValue()
        {
            Dictionary<IPublisher, List<Event>> events = new();

            CreateValueChangedEvent(events);
            CreateCollectionChangedEvent(events);
            CreateCollectionChangedEvent(events, _addEvents, NotifyCollectionChangedAction.Add);
            CreateCollectionChangedEvent(events, _removeEvents, NotifyCollectionChangedAction.Remove);

            foreach (KeyValuePair<IPublisher, List<Event>> @event in events)
            {
                IPublisher publisher = @event.Key;

                foreach (Event termitEvent in @event.Value)
                {
                    publisher.EmitEvent(termitEvent);
                }
            }
        }

        /// <summary>
        /// Moves are raised one by one per item, each with the member role and its old and new
        /// index.
        /// </summary>
        private void EmitMoveCollectionChanged()
        {
            foreach (KeyValuePair<DataObjectMemberKey, List<MoveItemData>> each in _moveEvents)
            {
                ICoreObject? owner = Manager.GetObject(each.Key.OwnerId, false, DataObjectLoadType.Default);

                if (owner != null)
                {
                    _ = Manager.ModelManager.TryGetClass(each.Key.OwnerId.TypeId, out IRunTimeClass? runTimeClass);

                    // The member is looked up by its stored index in the owner's runtime class.
                    IRunTimeRole? member = (IRunTimeRole?) (runTimeClass?[(int) each.Key.Index]);

                    foreach (MoveItemData data in each.Value)
                    {
                        owner.NotifyMoveCollectionChanged(member!, data.Identifier, data.OldIndex, data.NewIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Object right changes go out first, then member right changes, then source-link changes;
        /// owners that cannot be resolved are skipped by the null-conditional call.
        /// </summary>
        private void EmitRightChanged()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, KeyValuePair<Right, Right>> keyValuePair in _rightChangedEvents)
            {
                CoreObjectIdentifier key = keyValuePair.Key;
                Right oldRight = keyValuePair.Value.Key;
                Right newRight = keyValuePair.Value.Value;

                ((IAccessControlObject?) Manager.GetObject(key, false, DataObjectLoadType.Default))?.NotifyRightChangedEvent(oldRight, newRight);
            }

            // Member-level changes are raised on the owning object with the same call as
            // object-level ones; the member index only keeps the stored entries apart.
            foreach (KeyValuePair<DataObjectMemberKey, (Right, Right)> keyValuePair in _memberRightChangedEvents)
            {
                (Right oldRight, Right newRight) = keyValuePair.Value;

                ((IAccessControlObject?) Manager.GetObject(keyValuePair.Key.OwnerId, false, DataObjectLoadType.Default))?.NotifyRightChangedEvent(oldRight, newRight);
            }

            foreach (CoreObjectIdentifier sourceLinkRightChangedEvent in _sourceLinkRightChangedEvents)
            {
                ((IAccessControlObject?) Manager.GetObject(sourceLinkRightChangedEvent, false, DataObjectLoadType.Default))?.NotifySourceLinkRightChangedEvent();
            }
        }

        /// <summary>
        /// Emits state events per object in recorded order; keys that are not publishers produce
        /// nothing.
        /// </summary>
        private void EmitObjectEvent()
        {
            foreach (KeyValuePair<IIdentificable, List<Event>> keyValuePair in _objectEvents)
            {
                if (keyValuePair.Key is IPublisher publisher)
                {
                    foreach (Event eventItem in keyValuePair.Value)
                    {
                        publisher.EmitEvent(eventItem);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: value and collection changes, moves, rights, then state events. Recorded
        /// entries stay after the call, so calling Emit again without Clear raises them a second
        /// time.
        /// </summary>
        public void Emit()
        {
            EmitChangedValue();
            EmitMoveCollectionChanged();
            EmitRightChanged();
            EmitObjectEvent();
        }

        /// <summary>
        /// Empties every buffer; this is the only way recorded entries are discarded.
        /// </summary>
        public void Clear()
        {
            _addEvents.Clear();
            _collectionChanged.Clear();
            _memberRightChangedEvents.Clear();
            _moveEvents.Clear();
            _objectEvents.Clear();
            _removeEvents.Clear();
            _rightChangedEvents.Clear();
            _sourceLinkRightChangedEvents.Clear();
            _valueChanged.Clear();
        }

        /// <summary>
        /// Each object's list is created on first use, and every event is appended rather than
        /// merged.
        /// </summary>
        private void AddObjectEvents(ICoreObject reference, Event eventValue)
        {
            if (!_objectEvents.TryGetValue(reference, out List<Event>? eventItem))
            {
                eventItem = [];
                _objectEvents.Add(reference, eventItem);
            }

            eventItem.Add(eventValue);
        }

        /// <summary>
        /// Every state change is kept, so a change from A to B followed by B to C emits two events.
        /// </summary>
        internal void NotifyChangedStateEvent(ICoreObject reference, ObjectState oldState, ObjectState newState)
        {
            AddObjectEvents(reference, new StateChangedEvent(oldState, newState));
        }

        /// <summary>
        /// Merges repeats into the net change by keeping the first old right and replacing the new
        /// one. Example: A→B then B→C stores (A, C). There is no equality check, so A→B then B→A
        /// stores (A, A) and it is still emitted.
        /// </summary>
        public void NotifyRightChangedEvent(ICoreObject reference, Right oldRight, Right newRight)
        {
            if (_rightChangedEvents.TryGetValue(reference.Identifier, out KeyValuePair<Right, Right> value))
            {
                oldRight = value.Key;
                _rightChangedEvents[reference.Identifier] = new KeyValuePair<Right, Right>(oldRight, newRight);
            }
            else
            {
                _rightChangedEvents.Add(reference.Identifier, new KeyValuePair<Right, Right>(oldRight, newRight));
            }
        }

        public void NotifySourceLinkRightChangedEvent(ICoreObject reference)
        {
            _ = _sourceLinkRightChangedEvents.Add(reference.Identifier);
        }

        /// <summary>
        /// A call whose old and new values are equal is ignored and creates no entry. Example: X→Y
        /// then Y→Z stores (X, Z).
        /// </summary>
        private void AddMemberRightChangedEvent(IIdentificable owner, IRunTimeClassifierMember member, Right oldRight, Right newRight)
        {
            if (oldRight.Value != newRight.Value)
            {
                CoreObjectIdentifier ownerId = owner.GetIdentifier();

                DataObjectMemberKey memberKey = new(ownerId, member.Index);

                // An existing entry keeps its first old value and takes this call's new value
                // only when it differs from the stored new value. Otherwise the stored pair stays as it is.
                if (_memberRightChangedEvents.TryGetValue(memberKey, out (Right oldRight, Right newRight) value))
                {
                    if (value.newRight.Value != newRight.Value)
                    {
                        _memberRightChangedEvents[memberKey] = (value.oldRight, newRight);
                    }
                }
                else
                {
                    _memberRightChangedEvents.Add(memberKey, (oldRight, newRight));
                }
            }
        }

        public void NotifyMemberRightChangedEvent(IIdentificable owner, IRunTimeClassifierMember member, Right oldRight, Right newRight)
        {
            AddMemberRightChangedEvent(owner, member, oldRight, newRight);
        }

        /// <summary>
        /// Overwrites any earlier entry for the member; the event is built with the member and
        /// null.
        /// </summary>
        private void AddValueChangedEvent(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member)
        {
            DataObjectMemberKey key = new(ownerId, member.Index);
            _valueChanged[key] = new MemberChangedEvent(member, null);
        }

        public void NotifyValueChanged(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member)
        {
            AddValueChangedEvent(ownerId, member);
        }


        public void NotifyValueChanged(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member, object? oldValue, object? newValue)
        {
            AddValueChangedEvent(ownerId, member);
        }

        /// <summary>
        /// Shared by add and remove: appends the item to the list for owner and member, keeping
        /// order and duplicates.
        /// </summary>
        private void AddManyEndMemberEvent(Dictionary<DataObjectMemberKey, List<CoreObjectIdentifier>> eventCollection, CoreObjectIdentifier owner, IRunTimeClassifierMember member, CoreObjectIdentifier item)
        {
            DataObjectMemberKey key = new(owner, member.Index);

            if (!eventCollection.TryGetValue(key, out List<CoreObjectIdentifier>? addItems))
            {
                addItems = [];
                eventCollection.Add(key, addItems);
            }

            addItems.Add(item);
        }

        public void NotifyAddCollectionChanged(CoreObjectIdentifier owner, IRunTimeClassifierMember member, CoreObjectIdentifier identifier)
        {
            AddManyEndMemberEvent(_addEvents, owner, member, identifier);
        }

        public void NotifyRemoveCollectionChanged(CoreObjectIdentifier owner, IRunTimeClassifierMember member, CoreObjectIdentifier identifier)
        {
            AddManyEndMemberEvent(_removeEvents, owner, member, identifier);
        }

        private void AddManyEndMemberMoveItemEvent(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member, MoveItemData data)
        {
            DataObjectMemberKey key = new(ownerId, member.Index);

            if (!_moveEvents.TryGetValue(key, out List<MoveItemData>? items))
            {
                items = [];
                _moveEvents.Add(key, items);
            }

            items.Add(data);
        }

        /// <summary>
        /// Each move is stored separately; consecutive moves of the same item are not merged.
        /// </summary>
        public void NotifyMoveCollectionChanged(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member, CoreObjectIdentifier reference, int oldIndex, int newIndex)
        {
            AddManyEndMemberMoveItemEvent(ownerId, member, new MoveItemData(reference, oldIndex, newIndex));
        }

        /// <summary>
        /// A Reset carries no items and is stored with the prebuilt events, so it is raised on the
        /// owner object rather than on a many-end member.
        /// </summary>
        public void NotifyResetCollectionChanged(ICoreObjectMember member)
        {
            AddCollectionChangedEvent(member.Owner.Identifier, member.TypeInfo, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
