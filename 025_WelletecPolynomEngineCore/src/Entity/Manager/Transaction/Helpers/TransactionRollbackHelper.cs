/*
 * Undoes a transaction's recorded changes and then publishes the resulting change notifications.
 * Rollback obtains an EventHelper for the object manager and keeps it in a field. It then walks
 * the transaction's changers from newest to oldest, restoring attribute and reference values,
 * object states, index entries and many-end collections, and queues a notification for each undo.
 * Afterwards it clears the modified marks of every touched member. Dispose, called after Rollback,
 * emits the queued events and releases the helper; if Rollback never ran, Dispose does nothing.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Helpers;

internal class TransactionRollbackHelper : IDisposable
{
    private readonly CoreObjectTransaction _transaction;
    /// <summary>
    /// Set only by Rollback and cleared by Dispose, so a second Dispose call emits nothing.
    /// </summary>
    private EventHelper? _eventHelper;

    public TransactionRollbackHelper(CoreObjectTransaction transaction)
    {
        _transaction = transaction;
    }

    private CoreObjectManager ObjectManager => _transaction.ObjectManager;

    public void Rollback()
    {
        // The helper is stored in the field rather than only passed on, so that Dispose can emit
        // and release the events gathered here.
        _eventHelper = EventHelperFactory.EnsureEventHelper(ObjectManager);
        var events = _eventHelper;
        RollBackChanges(events);
    }

    private void RollBackChanges(EventHelper events)
    {
        using var changers = _transaction.AllChangers;

        // Changers are undone in reverse so that each one meets the state it was recorded against;
        // for example, a move recorded after an add must be reverted before the add's item is
        // removed.
        for (int i = changers.Count - 1; i >= 0; i--)
        {
            var changer = changers[i];
            var obj = (CoreObject)changer.TargetObj;
            switch (changer)
            {
                case AttributeChangerData data:
                    {
                        var attr = (IRunTimeAttribute)((IAttributeMember)data.Member).TypeInfo;
                        // The current value is read before it is overwritten because the index
                        // update needs both the value being dropped and the value being restored.
                        var curValue = obj.GetMemberValue(attr);
                        obj.SetAttribute(attr, data.OldValue);
                        ObjectManager.UpdateIndexOnChangeValue(obj, attr, curValue, data.OldValue);
                        events.NotifyValueChanged(data.Target, attr);
                    }
                    break;
                case CreateObjectChangerData createData:
                    // Undoing a creation moves the object through ForDelete and Deleted, removes
                    // it from its manager, and finally marks it Destroyed, queuing each state
                    // change as an event.
                    obj.SetState(ObjectState.ForDelete, events, false);
                    obj.SetState(ObjectState.Deleted, events, false);
                    ((CoreObjectManager)obj.ObjectManager).Remove(obj);
                    obj.SetState(ObjectState.Destroyed, events, false);
                    break;
                case DeleteObjectChangerData deleteData:
                    {
                        // A loaded object returns to Current and an unloaded one to Created. It is
                        // also put back into every index of the manager.
                        var newState = obj.IsLoaded ? ObjectState.Current : ObjectState.Created;
                        obj.SetState(newState, events, false);
                        _transaction.ObjectManager.AddToAllIndexes(obj);
                    }
                    break;
                case ModifyObjectChangerData modifyData:
                    {
                        // Исходное состояние объекта до модификации: Unchanged (подгружен) или New (новое создание).
                        var newState = obj.IsLoaded ? ObjectState.Current : ObjectState.Created;
                        obj.SetState(newState, events, false);
                    }
                    break;
                case MoveManyEndChangerData data:
                    {
                        // An old index of -1 marks an item that had no earlier position, so there
                        // is nothing to move back.
                        if (data.OldIndex == -1)
                        {
                            // Если объект только что создан - то и откатывать нечего.
                            continue;
                        }

                        var member = (IManyEndMember)data.Member;
                        var items = member.InternalItems;
                        if (data.OldIndex >= items.RawCount)
                        {
                            Logger.Current.Warn($"Move item {data.Item} wrong new position ({data.OldIndex})");
                            continue;
                        }

                        var item = data.Item;
                        // The item's current position is looked up by key in association-class
                        // collections and by plain IndexOf otherwise.
                        var oldIndex = items is AssociationClassManyEndCollection associationCollection
                            ? associationCollection.IndexOfKey(item)
                            : items.IndexOf(item);
                        if (oldIndex < 0)
                        {
                            Logger.Current.Warn($"Move item {data.Item} missing");
                            continue;
                        }

                        // A mismatch with the stored new index is only logged, and the item is
                        // still moved back from wherever it is now. For example, an item moved
                        // from 2 to 0 and still at 0 gives Move(0, 2).
                        if (data.NewIndex != -1 && data.NewIndex != oldIndex)
                        {
                            Logger.Current.Warn($"Move item {data.Item} wrong old position (actual={oldIndex}, stored={data.NewIndex})");
                        }
                        items.Move(oldIndex, data.OldIndex);
                        events.NotifyMoveCollectionChanged(data.Target, member.TypeInfo, item, oldIndex, data.OldIndex);

                        // Если изменяемый коллекция является также частью класса ассоциации - 
                        // нужно также нотифицировать об изменении коллекции класса ассоциации
                        if (member is AssociationClassManyEndMember associationClassManyEndMember)
                        {
                            events.NotifyMoveCollectionChanged(data.Target, associationClassManyEndMember.TargetMember.TypeInfo, item, oldIndex, data.OldIndex);
                        }
                    }
                    break;
                case ItemManyEndChangerData itemData:
                    {
                        var manyEndMember = (IManyEndMember)itemData.Member;
                        var collection = manyEndMember.InternalItems;
                        var action = (ManyEndAction)itemData.Action;
                        var itemObject = (ICoreObject)itemData.ItemObj;
                        switch (action)
                        {
                            // An added item is undone by removing it by identifier, and a removed
                            // item by adding it back. Pair changers restore the item together with
                            // its association object.
                            case ManyEndAction.Add:
                                collection.Remove(itemObject.ToCoreObjectIdentifier());
                                events.NotifyRemoveCollectionChanged(itemData.Target, manyEndMember.TypeInfo, itemData.Item);
                                if (manyEndMember is AssociationClassManyEndMember associationClassManyEndMember)
                                {
                                    events.NotifyRemoveCollectionChanged(itemData.Target, associationClassManyEndMember.TargetMember.TypeInfo, itemData.Item);
                                }
                                break;
                            case ManyEndAction.Remove:
                                if (itemData is PairManyEndChangerData pairData)
                                {
                                    var assObj = (ICoreObject)pairData.AssociationObj;
                                    ((IAssociationClassCollection)collection).Add(itemObject, assObj);
                                }
                                else
                                {
                                    collection.Add(itemObject);
                                }
                                events.NotifyAddCollectionChanged(itemData.Target, manyEndMember.TypeInfo, itemData.Item);
                                if (manyEndMember is AssociationClassManyEndMember associationClassManyEndMember2)
                                {
                                    events.NotifyAddCollectionChanged(itemData.Target, associationClassManyEndMember2.TargetMember.TypeInfo, itemData.Item);
                                }
                                break;
                            default:
                                throw new ArgumentException(nameof(ManyEndChangerData.Action));
                        }
                    }
                    break;
                case OneEndChangerData oneEndData:
                    {
                        var role = ((IOneEndMember)oneEndData.Member).TypeInfo;
                        var curValue = obj.GetMemberValue(role);
                        // This mirrors the attribute case for single references: the current value
                        // is captured, the old reference is restored, the index is updated and a
                        // value-changed event is queued.
                        obj.SetReference(role, oneEndData.OldValue);
                        ObjectManager.UpdateIndexOnChangeValue(obj, role, curValue, oneEndData.OldValue);
                        events.NotifyValueChanged(oneEndData.Target, role);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(changer));
            }
        }

        // Modified marks are cleared only after all values are restored. The members are reset in
        // parallel, so ResetModified must tolerate concurrent calls on different members.
        UpdateModifiedMembers();
    }

    private void UpdateModifiedMembers()
    {
        using var members = _transaction.AllModifiedMembers;

        Parallel.ForEach(members, modifiedMember => modifiedMember.ResetModified());
    }

    public void Dispose()
    {
        // Dispose without a prior Rollback, or a repeated Dispose, finds no helper and returns.
        var events = _eventHelper;
        if (events == null)
        {
            return;
        }

        _eventHelper = null;

        // The helper is released in finally, so it goes back to the factory even if emitting the
        // events throws.
        try
        {
            events.Emit();
        }
        finally
        {
            EventHelperFactory.ReleaseEventHelper(events);
        }
    }
}
