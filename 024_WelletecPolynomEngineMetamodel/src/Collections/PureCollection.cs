/*
 * Keeps an ordered list of T and raises two change notifications, OnCollChange and
 * OnCollectionChange, after each edit. Public editors change the list through protected virtual
 * Do* hooks, which subclasses can override, and then build a NotifyCollectionChangedEventArgs
 * describing the edit; most of them skip the notifications when EventsEnabled is false. Move goes
 * through ExecuteCommand with a MoveElementCommand, while MoveItem edits the list directly. The
 * Apply* methods rebuild the list from a source collection after that source changed, keep only
 * its elements of type T, and report the change narrowed to those elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Collections;

internal class PureCollection<T> : BaseCollection, 
    IPureCollection<T>
{
    public int Count => Items.Count;

    public virtual T this[int index]
    {
        // An index at or past Count yields default instead of throwing; a negative index still
        // reaches the list indexer.
        get => index >= Items.Count ? default : Items[index];
        set
        {
            // DoAssign stores the new value and returns the one it replaced, which becomes the old
            // item of the Replace notification.
            var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, DoAssign(index, value));
            OnCollChange(this, e);
            OnCollectionChange(this, e);
        }
    }

    /// <summary>
    /// Backing list used by every Do* hook and by the Apply* rebuilds.
    /// </summary>
    protected readonly List<T> Items = new();

    public PureCollection(IModel model)
        : base(model)
    {
    }

    /// <summary>
    /// The field initializer runs first; the list is then replaced by a new list filled from rhs,
    /// so later changes to rhs are not seen here.
    /// </summary>
    public PureCollection(IModel model, IEnumerable<T> rhs)
        : base(model) => Items = new List<T>(rhs);

    /// <summary>
    /// The Do* hooks change Items only and raise nothing; the public methods below pair each hook
    /// with its notifications.
    /// </summary>
    protected virtual void DoAdd(T obj) => Items.Add(obj);

    protected virtual void DoAddRange(IEnumerable<T> objects) => Items.AddRange(objects);

    protected virtual bool DoRemove(T obj) => Items.Remove(obj);

    protected virtual T DoRemoveAt(int index)
    {
        // Read before removal so the caller can report which item left.
        var result = Items[index];

        Items.RemoveAt(index);
        return result;
    }

    protected virtual void DoClear() => Items.Clear();

    protected virtual void DoInsert(int index, T obj) => Items.Insert(index, obj);

    protected virtual void DoInsertRange(int index, IList<T> objects) => Items.InsertRange(index, objects);

    protected virtual T DoAssign(int index, T obj)
    {
        var result = Items[index];
        Items[index] = obj;
        return result;
    }

    public virtual bool Contains(T obj) => Items.Contains(obj);

    public int IndexOf(T obj) => Items.IndexOf(obj);

    public void Move(int srcIndex, int dstIndex)
    {
        if (srcIndex == dstIndex)
            return;

        // Equal indices return before a command is created, so a no-op move produces no command.
        ExecuteCommand(new MoveElementCommand<T>(this, srcIndex, dstIndex));
    }

    public virtual void MoveItem(int srcIndex, int dstIndex)
    {
        if (srcIndex == dstIndex)
            return;

        // dstIndex counts positions after the removal: with [a, b, c], MoveItem(0, 2) removes a to
        // get [b, c] and inserts it at 2, giving [b, c, a].
        var obj = Items[srcIndex];
        Items.RemoveAt(srcIndex);
        Items.Insert(dstIndex, obj);

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, obj, dstIndex, srcIndex);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public virtual void RemoveAt(int index)
    {
        var obj = DoRemoveAt(index);
        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, obj, index);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public virtual void Add(T obj)
    {
        // Null items are rejected before the list is touched.
        if (obj == null)
            throw new InvalidArgument(nameof(obj));

        DoAdd(obj);

        if (!EventsEnabled)
            return;

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, obj);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public virtual bool Remove(T obj)
    {
        if (!DoRemove(obj))
            return false;

        if (!EventsEnabled)
            return true;

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, obj);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
        return true;
    }

    public virtual void Clear()
    {
        // Snapshot taken before clearing so the Remove notification can list every item that was
        // present.
        var removedItems = Items.ToList();
        DoClear();

        if (!EventsEnabled)
            return;

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public void AddRange(IEnumerable<T> collection)
    {
        // Materialized once so the same items are added and reported, even if the sequence would
        // yield different items on a second pass.
        var items = collection.ToList();
        DoAddRange(items);

        if (!EventsEnabled)
            return;

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public void Insert(int index, T obj)
    {
        DoInsert(index, obj);

        if (!EventsEnabled)
            return;

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, obj, index);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    public override string ToString() => $"Count = {Items.Count}";

    public void ApplyAddAction(IEnumerable collection, NotifyCollectionChangedEventArgs eventArgs)
    {
        if (eventArgs.NewItems.Count == 0)
            return;

        // When none of the added items is a T, nothing happens, so changes to elements outside
        // this view raise nothing. Otherwise Items is rebuilt from the whole source rather than
        // patched: with source [a, x, c] where only x is not a T, adding c leaves Items as [a, c].
        var targetItems = eventArgs.NewItems.OfType<T>().ToArray();

        if (targetItems.Length == 0)
            return;

        DoClear();
        DoAddRange(collection.OfType<T>());

        if (!EventsEnabled)
            return;

        // OnCollChange gets the source's original arguments; OnCollectionChange gets only the T
        // items, with no index, since source indices do not match this list.
        OnCollChange(this, eventArgs);

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, targetItems);
        OnCollectionChange(this, e);
    }

    public void ApplyRemoveAction(IEnumerable collection, NotifyCollectionChangedEventArgs eventArgs)
    {
        if (eventArgs.OldItems.Count == 0)
            return;

        // As with adds, a removal touching no T leaves Items and both notifications untouched.
        var targetItems = eventArgs.OldItems.OfType<T>().ToArray();

        if (targetItems.Length == 0)
            return;

        DoClear();
        DoAddRange(collection.OfType<T>());

        if (!EventsEnabled)
            return;

        OnCollChange(this, eventArgs);

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, targetItems);
        OnCollectionChange(this, e);
    }

    public void ApplyReplaceAction(IEnumerable collection, NotifyCollectionChangedEventArgs eventArgs)
    {
        if (eventArgs.OldItems.Count == 0 && eventArgs.NewItems.Count == 0)
            return;

        var targetOldItems = eventArgs.OldItems.OfType<T>().ToArray();
        var targetNewItems = eventArgs.NewItems.OfType<T>().ToArray();

        // Proceeds if either side of the replacement holds a T, so swapping a non-T for a T is
        // reported here as a replacement with an empty old list.
        if (targetOldItems.Length == 0 && targetNewItems.Length == 0)
            return;

        DoClear();
        DoAddRange(collection.OfType<T>());

        if (!EventsEnabled)
            return;

        OnCollChange(this, eventArgs);

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, targetNewItems, targetOldItems);
        OnCollectionChange(this, e);
    }

    public void ApplyMoveAction(IEnumerable collection, NotifyCollectionChangedEventArgs eventArgs)
    {
        // Only the first moved item is followed; its index in this list before and after the
        // rebuild forms the Move notification. Example: this list [a, b] over source [a, x, b];
        // moving b to the front of the source gives old index 1 and new index 0.
        var item = eventArgs.OldItems[0];
        
        if (item is not T obj)
            return;

        var oldIndex = IndexOf(obj);
        DoClear();
        DoAddRange(collection.OfType<T>());

        if (!EventsEnabled)
            return;

        var newIndex = IndexOf(obj);
        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, obj, newIndex, oldIndex);
        OnCollChange(this, e);
        OnCollectionChange(this, e);
    }

    /// <summary>
    /// Passes the change to the handler for its action, as SubsettedCollection does for its source.
    /// </summary>
    public void ApplyAction(IEnumerable collection, NotifyCollectionChangedEventArgs eventArgs)
    {
        // Reset and any other action fall through the switch and change nothing.
        switch (eventArgs.Action)
        {
            case NotifyCollectionChangedAction.Add:
                ApplyAddAction(collection, eventArgs);
                break;
            case NotifyCollectionChangedAction.Remove:
                ApplyRemoveAction(collection, eventArgs);
                break;
            case NotifyCollectionChangedAction.Replace:
                ApplyReplaceAction(collection, eventArgs);
                break;
            case NotifyCollectionChangedAction.Move:
                ApplyMoveAction(collection, eventArgs);
                break;
        }
    }

    public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
}
