/*
 * Keeps an ordered list of model elements and, when built unique, a parallel dictionary keyed by
 * element Id. Each add, insert, assign, remove and clear override updates that dictionary right
 * after the base list operation. Id lookups and Contains use the dictionary in unique mode and a
 * linear scan otherwise, while name lookups always scan the list and return the first match.
 * GetAction treats this collection as the old state and another one as the new state, and builds a
 * single change event from them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

// ReSharper disable MethodOverloadWithOptionalParameter

namespace Welletec.Polynom.Engine.Metamodel.Collections;

internal class ElementCollection<T> : PureCollection<T>, IElementCollection<T> where T : class, IModelElement
{
    public bool IsUnique { get; }

    /// <summary>
    /// Null when IsUnique is false; every override checks IsUnique before touching it, hence the
    /// null-forgiving operators.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Guid, T>? _uniqueObjects;

    public T? this[Guid guid]
    {
        get
        {
            if(IsUnique)            
                return _uniqueObjects!.TryGetValue(guid, out var value) ? value : null;
            
            var index = IndexOf(guid);
            return index >= 0 ? this[index] : null;
        }
    }

    public T? this[string name]
    {
        get
        {
            var index = IndexOf(name); 
            return index >= 0 ? Items[index] : null;
        }
    }

    public ElementCollection(IModel model, bool isUnique = true) : base(model)
    {
        IsUnique = isUnique;
        if (!IsUnique)
            return;
        
        _uniqueObjects = new System.Collections.Generic.Dictionary<Guid, T>();
    }

    public ElementCollection(IModel model, System.Collections.Generic.IEnumerable<T> rhs, bool isUnique = true) : base(model, rhs)
    {
        IsUnique = isUnique;
        if (!IsUnique)
            return;
        
        // ToDictionary throws ArgumentException if two elements of rhs share an Id, so the source
        // must already be unique by Id.
        _uniqueObjects = new System.Collections.Generic.Dictionary<Guid, T>(Items.ToDictionary(item => item.Id, item => item));
    }
    
    protected override void DoAdd(T obj)
    {
        base.DoAdd(obj);
        
        if (!IsUnique)
            return;

        // Dictionary.Add throws ArgumentException when an element with the same Id is already
        // held.
        _uniqueObjects!.Add(obj.Id, obj);
    }

    protected override void DoAddRange(System.Collections.Generic.IEnumerable<T> objects)
    {
        // Materialized once so a lazy sequence is enumerated a single time for both the list and
        // the dictionary.
        var list = objects.ToList();
        base.DoAddRange(list);
        
        if (!IsUnique)
            return;
        
        foreach (var obj in list)
        {
            _uniqueObjects!.Add(obj.Id, obj);
        }
    }

    protected override bool DoRemove(T obj)
    {
        var result = base.DoRemove(obj);
        
        if (!IsUnique)
            return result;
        
        _uniqueObjects!.Remove(obj.Id);
        
        return result;
    }

    protected override T DoRemoveAt(int index)
    {
        var obj = base.DoRemoveAt(index);
        
        if (!IsUnique)
            return obj;
        
        _uniqueObjects!.Remove(obj.Id);
        
        return obj;
    }

    protected override void DoClear()
    {
        base.DoClear();

        if (!IsUnique)
            return;
        
        _uniqueObjects!.Clear();
    }

    protected override void DoInsert(int index, T obj)
    {
        base.DoInsert(index, obj);
        
        if (!IsUnique)
            return;
        
        _uniqueObjects!.Add(obj.Id, obj);
    }

    protected override void DoInsertRange(int index, System.Collections.Generic.IList<T> objects)
    {
        base.DoInsertRange(index, objects);
        
        if (!IsUnique)
            return;
        
        foreach (var obj in objects)
        {
            _uniqueObjects!.Add(obj.Id, obj);
        }
    }

    protected override T DoAssign(int index, T obj)
    {
        var replaced = base.DoAssign(index, obj);
        
        if(!IsUnique)
            return replaced;

        // The replaced element's Id is dropped before the new one is added, so assigning an
        // element with the same Id to its own slot does not collide.
        _uniqueObjects!.Remove(replaced.Id);
        _uniqueObjects.Add(obj.Id, obj);

        return replaced;
    }
    
    public bool Contains(string name)
    {
        return IndexOf(name) >= 0;
    }

    public bool Contains(Guid guid)
    {
        return IsUnique 
            ? _uniqueObjects!.ContainsKey(guid)
            : IndexOf(guid) >= 0;
    }

    /// <summary>
    /// In unique mode membership is by Id only, so a different instance carrying a held Id also
    /// counts as contained.
    /// </summary>
    public override bool Contains(T obj)
    {
        return IsUnique 
            ? _uniqueObjects!.ContainsKey(obj.Id)
            : base.Contains(obj);
    }

    public int IndexOf(string name)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Name == name)
                return i;
        }

        return -1;
    }
    
    public int IndexOf(Guid guid)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Id == guid)
                return i;
        }
        return -1;
    }

    public NotifyCollectionChangedEventArgs GetAction(ElementCollection<T> collection)
    {
        T[] addedItems, removedItem;
        // Added means present in the argument but not here, and removed means present here but not
        // in the argument. Both are compared by Id when both collections are unique, otherwise by
        // element equality through Intersect and Except.
        if (IsUnique && collection.IsUnique)
        {
            addedItems = collection._uniqueObjects!.Where(pair => !_uniqueObjects!.ContainsKey(pair.Key)).Select(pair => pair.Value).ToArray();
            removedItem = _uniqueObjects!.Where(pair => ! collection._uniqueObjects!.ContainsKey(pair.Key)).Select(pair => pair.Value).ToArray();
        }
        else
        {
            var mutual = Items.Intersect(collection.Items).ToArray();
            addedItems = collection.Except(mutual).ToArray();
            removedItem = this.Except(mutual).ToArray();
        }
        
        // Any membership difference yields a Replace event that carries all added items as new and
        // all removed items as old.
        if (addedItems.Length > 0 || removedItem.Length > 0)
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, addedItems, removedItem);
        
        // With the same members, the first position whose element differs becomes a Move: for old
        // [A, B, C] and new [B, A, C], i is 0, A is found at index 1, giving Move(A, 1, 0).
        for (var i = 0; i < Items.Count; i++)
        {
            var oldItem = Items[i];
            if (Equals(oldItem, collection[i]))
                continue;

            var newIndex = collection.IndexOf(oldItem);
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, oldItem, newIndex, i);
        }

        // Identical contents in identical order fall through to a Replace with two empty arrays.
        return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, addedItems, removedItem);
    }
}
