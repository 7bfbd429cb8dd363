/*
 * Keeps a lazily built tree of TreeElement nodes over a root object in step with that object's
 * data, and reports each change as a queued VirtualTreeViewEvent. Subclasses supply the Filter and
 * override the virtual hooks for display values, icon codes, children, subscriptions and location
 * hierarchy. Change notifications arrive at ElementChanged with a tag, which picks a handler;
 * handlers only add to _events, and the outermost ElementChanged call emits them. Through
 * ILocationProducer the tree also resolves a Location to a TreeElement by walking down from
 * RootNode along the hierarchy that AddHierarchy builds, and turns an element back into a Location
 * or a path.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

using System.Linq;

public abstract class Tree : Publisher, ITree, ILocationProducer
{
    /// <summary>
    /// Tags 1 to 3 are the tagObject values ElementChanged dispatches on; 0 or any other value runs
    /// no handler and only flushes queued events.
    /// </summary>
    public static int DisplayValueChangedTag { get; } = 1;
    
    public static int IconCodeChangedTag { get; } = 2;
    
    public static int ChildrenChangedTag { get; } = 3;
    
    private readonly IModelRegistry _modelRegistry;
    private readonly IObjectIdGenerator _objectIdGenerator;
    
    private TreeElement _rootElement;
    /// <summary>
    /// Nesting depth of ElementChanged calls; only the outermost call, at depth 1, emits the queued
    /// events.
    /// </summary>
    private int _eventsLevel;
    
    /// <summary>
    /// C# lock is reentrant on the same thread, so a handler that calls ElementChanged again gets
    /// in and just raises _eventsLevel.
    /// </summary>
    private readonly object _locker = new();
    
    private readonly List<VirtualTreeViewEvent> _events = new();

    protected Tree(ISubscriptionsManager subscriptionsManager, IIdentificable root, IModelRegistry modelRegistry, IObjectIdGenerator objectIdGenerator, string className)
        : base(subscriptionsManager)
    {
        _modelRegistry = modelRegistry;
        _objectIdGenerator = objectIdGenerator;
        // TypeId and ObjectId both come from one id generated for className and stay fixed for the
        // tree's lifetime.
        var objectId = _objectIdGenerator.GenerateObjectId(className);
        TypeId = objectId.TypeId;
        ObjectId = objectId.Id;
        Root = root;
    }

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

    public void OnFilterChanged()
    {
        RootNode.FilterChanged();
    }

    public IIdentificable Root { get; }

    /// <summary>
    /// Built on first access and cached; the root has no containing collection, so it has no parent
    /// collection to report to.
    /// </summary>
    public TreeElement RootNode => _rootElement ?? (_rootElement = CreateElement(Root, null));

    public bool UseSubscriptions => SubscriptionsManager != null;

    public abstract VirtualTreeFilter Filter { get; }
    
    public abstract ObjectInfoResolver ObjectInfoResolver { get; }

    public string FilterString => Filter.FilterString;

    public bool IsFiltered => Filter.IsFiltered;

    public TreeFilterOptions FilterOptions => Filter.TreeFilterOptions;

    public TreeElement CreateElement(IIdentificable innerObject, TreeElementChildren containingCollection)
    {
        return new TreeElement(innerObject, this, containingCollection, _modelRegistry, _objectIdGenerator);
    }

    public virtual void SubscribeDisplayValue(TreeElement element)
    {
    }

    public virtual string GetDisplayValue(object @object)
    {
        return @object?.ToString();
    }

    /// <summary>
    /// The subscription is renewed after the new name is read, so it follows the object's current
    /// state. The event is queued only when the name really differs, but the parent is told in
    /// every case, because its filtered, ordered child list may depend on this name.
    /// </summary>
    private void ElementOnDisplayValueChanged(TreeElement element)
    {
        var oldDisplayValue = element.DisplayName;
        element.DisplayName = GetDisplayValue(element.InnerObject);
        element.UnSubscribeDisplayValue();
        SubscribeDisplayValue(element);
        if (oldDisplayValue != element.DisplayName)
        {
            VirtualTreeViewEvent.AddEvent(new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.DisplayValueChanged), _events);
        }
        if (element.Parent != null)
        {
            ElementOnChildRenamed(element.Parent, element);
        }
    }

    public virtual void SubscribeIconCode(TreeElement element)
    {
    }

    public virtual int GetIconCode(TreeElement element)
    {
        return 0;
    }

    /// <summary>
    /// Same pattern as display values, except that the parent is not re-examined.
    /// </summary>
    private void ElementOnIconCodeChanged(TreeElement element)
    {
        var oldIconCode = element.IconCode;
        element.IconCode = GetIconCode(element);
        element.UnSubscribeIconCode();
        SubscribeIconCode(element);
        if (oldIconCode != element.IconCode)
        {
            VirtualTreeViewEvent.AddEvent(new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.IconCodeChanged), _events);
        }
    }

    public virtual void GetChildren(TreeElement element, IIdentificable innerObject, List<IIdentificable> result)
    {
    }

    protected virtual void PrefetchChildren(IIdentificable innerObject, IList<IIdentificable> objects)
    {
    }

    protected internal virtual void SubscribeChildren(TreeElement element, IIdentificable innerObject)
    {
    }

    private void ElementOnChildRenamed(TreeElement element, TreeElement renamedChild)
    {
        ElementOnChildrenChanged(element, renamedChild);
    }

    /// <summary>
    /// Children that were never built only get a ChildrenChanged event. Built children are compared
    /// with the filtered new list, which leads to a move, an add/remove or nothing. renamedChild is
    /// set only when the call comes from a rename.
    /// </summary>
    public void ElementOnChildrenChanged(TreeElement element, TreeElement renamedChild = null)
    {
        if (!element.IsInitialized)
        {
            VirtualTreeViewEvent.AddEvent(new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.ChildrenChanged), _events);
            return;
        }
        // Subscriptions are renewed before the children are read, so they cover the current set of
        // children.
        ResubscribeChildren(element);
        var newObjects = Filter.GetFinalResultFilteredChildren(element, element.InnerObject);
        var comparer = new TreeElementListComparer(newObjects, element);
        switch (comparer.Compare())
        {
            case TreeElementListCompareResult.OrderChanged:
                ReorderChildren(element, comparer, renamedChild);
                return;
            case TreeElementListCompareResult.DifferentItems:
                AddAppearedChildren(element, comparer);
                // The event is built after the insertions, so NewItems can find the new elements,
                // and before the deletions, so OldItems still finds the removed ones.
                var @event = new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.ChildrenChanged)
                {
                    OldItems = element.Children.Where(item => comparer.DeletedObjects.Contains(item.InnerObject)).ToList(),
                    NewItems = element.Children.Where(item => comparer.NewObjects.Contains(item.InnerObject)).ToList()
                };
                DeleteDisappearedChildren(element, comparer);
                VirtualTreeViewEvent.AddEvent(@event, _events);
                return;
            case TreeElementListCompareResult.Equal:
                return;
            default:
                // Any comparer result outside these three cases throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ResubscribeChildren(TreeElement element)
    {
        element.UnSubscribeChildren();
        SubscribeChildren(element, element.InnerObject);
    }

    /// <summary>
    /// With a renamed child, the code first checks whether moving only that child gives the new
    /// order. Example: old [A,B,C], new [B,C,A], A renamed: remove A to get [B,C], insert at 2 to
    /// get [B,C,A], which matches, so one Move event from 0 to 2 is queued. If it does not match,
    /// the full reorder below runs.
    /// </summary>
    private void ReorderChildren(TreeElement element, TreeElementListComparer comparer, TreeElement renamedChild)
    {
        if (renamedChild != null)
        {
            var renamedObject = renamedChild.InnerObject;
            var oldChildrenIds = element.Children.Select(treeElement => treeElement.InnerObject).ToList();
            var newChildrenIds = comparer.NewState.ToList();
            var newIndex = newChildrenIds.IndexOf(renamedObject);
            var oldIndex = oldChildrenIds.IndexOf(renamedObject);
            oldChildrenIds.Remove(renamedObject);
            oldChildrenIds.Insert(newIndex, renamedObject);
            var changedOneElement = true;
            for (var i = 0; i < newChildrenIds.Count; i++)
            {
                if (!Equals(newChildrenIds[i], oldChildrenIds[i]))
                {
                    changedOneElement = false;
                }
            }
            if (changedOneElement)
            {
                element.MoveChild(oldIndex, newIndex, renamedChild.InnerObject);
                VirtualTreeViewEvent.AddEvent(new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.ChildMoved)
                {
                    EventArgs = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                        System.Collections.Specialized.NotifyCollectionChangedAction.Move,
                        renamedChild, newIndex, oldIndex),
                    NewItems = new List<TreeElement> { renamedChild }
                }, _events);
                return;
            }
        }
        // Full reorder: at step i the object that belongs at i is moved there from its current
        // index, so positions 0..i match once the step is done. One ChildrenOrderChanged event
        // covers all the moves.
        for(var i = 0; i < comparer.NewState.Count; i++)
        {
            var @object = comparer.NewState[i];
            var oldChildIndex = element.IndexOfChild(@object);
            if (oldChildIndex != i)
            {
                element.MoveChild(oldChildIndex, i, @object);
            }
        }
        VirtualTreeViewEvent.AddEvent(new VirtualTreeViewEvent(element, VirtualTreeViewEventReason.ChildrenOrderChanged), _events);
    }

    private void DeleteDisappearedChildren(TreeElement element, TreeElementListComparer comparer)
    {
        // Each removed element gets a TreeElementDeletedEvent before its subtree subscriptions and
        // children are dropped.
        foreach (var deletedTreeElement in element.RemoveChildren(comparer.DeletedObjects))
        {
            SubscriptionsManager.EmitEvent(deletedTreeElement, new TreeElementDeletedEvent());
            deletedTreeElement.UnSubscribeAndRemoveChildren();
        }
    }

    private static void AddAppearedChildren(TreeElement element, TreeElementListComparer comparer)
    {
        // New objects are inserted at their index in the new state, in ascending order; existing
        // children are not moved here.
        for (int i = 0; i < comparer.NewState.Count; i++)
        {
            var @object = comparer.NewState[i];
            if (comparer.NewObjects.Contains(@object))
            {
                element.InsertChild(i, @object);
            }
        }
    }

    protected void AddBaseObject(Location location, ILocateableApiObject baseObject)
    {
        location.AddContent(baseObject);
    }

    ILocationableObjectHolder ILocationProducer.GetLocationableObjectHolder(Location location)
    {
        return EnsureTreeElementByLocation(location);
    }

    string ILocationProducer.GetDisplayValue(ILocationableObjectHolder element)
    {
        // Holders that are not a TreeElement, and null names, give an empty string.
        return (element as TreeElement)?.DisplayName ?? "";
    }

    public virtual Location GetLocation(object locationableObjectHolder)
    {
        // A holder that is not a TreeElement gives a location of this tree type with no content.
        // Otherwise the inner object is added as content, and PrepareLocation, a no-op by default,
        // can add more.
        var location = new Location(GetType(), Array.Empty<ILocateableApiObject>());
        var element = locationableObjectHolder as TreeElement;
        if (element != null)
        {
            AddBaseObject(location, element.InnerObject as ILocateableApiObject);
            PrepareLocation(element, location);
        }
        return location;
    }

    public virtual IEnumerable<ILocationableObjectHolder> GetHolders(ILocationableObjectHolder holder)
    {
        // The list holds the element's AllParents and then the element itself; any other holder
        // gives an empty list.
        var holders = new List<ILocationableObjectHolder>();
        var element = holder as TreeElement;
        if (element != null)
        {
            holders.AddRange(element.AllParents);
            holders.Add(element);
        }
        return holders;
    }

    string ILocationProducer.GetPath(Location location, string delimiter)
    {
        // Turns a Location into a path in three steps: resolve the element, collect it with its
        // parents, and let Location.GetPath join them with the delimiter.
        var locationableObjectHolder = ((ILocationProducer)this).GetLocationableObjectHolder(location);
        var holders = ((ILocationProducer)this).GetHolders(locationableObjectHolder);
        return Location.GetPath(this, holders, delimiter);
    }

    IEnumerable<Location> ILocationProducer.GetPossibleLocations(ILocateableApiObject locateableApiObject)
    {
        return locateableApiObject.LocationableObjectInfo.GetPossibleLocations(GetType());
    }

    protected internal virtual bool HasLocation(TreeElement element)
    {
        return element.InnerObject is ILocateableApiObject;
    }

    protected internal virtual void PrepareLocation(TreeElement element, Location location)
    {
    }

    public void BuildHierarchy(Location location, List<IIdentificable> hierarchy)
    {
        // The list is cleared first so it holds only this location's chain. With the default
        // AddHierarchy it stays empty, and the walk ends at RootNode.
        hierarchy.Clear();
        AddHierarchy(location, hierarchy);
    }

    public bool WriteAccess => false;

    protected internal virtual void AddHierarchy(Location location, List<IIdentificable> hierarchy)
    {
    }

    /// <summary>
    /// Walks down from RootNode, one hierarchy object per level. An object missing under the
    /// current element is skipped, and the walk goes on from the last element found. If the first
    /// object is missing, oldElement is still null, so every later step is skipped and the result
    /// is null. Example: [X,Y,Z], where X is found, Y is missing and Z is found under X, gives Z's
    /// element.
    /// </summary>
    private TreeElement GetTreeElementUseHierarchy(Location location)
    {
        var hierarchy = new List<IIdentificable>();
        BuildHierarchy(location, hierarchy);
        var element = RootNode;
        TreeElement oldElement = null;
        foreach (var parentObj in hierarchy)
        {
            if (element == null)
            {
                continue;
            }
            element = element.EnsureTreeElement(parentObj);
            if (element == null)
            {
                element = oldElement;
            }
            else
            {
                oldElement = element;
            }
        }
        // The walk counts only if it ends on the location's BaseObject; otherwise null is
        // returned.
        return element != null && Equals(element.InnerObject, location.BaseObject) ?
            element :
            null;
    }

    public TreeElement EnsureTreeElementByLocation(Location location)
    {
        if (location.IsEmpty)
        {
            return null;
        }
        // An empty location gives null. When the direct hierarchy walk fails, every possible
        // location of the base object for this tree type is tried.
        return GetTreeElementUseHierarchy(location) ?? EnsureTreeElement(location.BaseObject);
    }

    public TreeElement EnsureTreeElement(object obj)
    {
        TreeElement result = null;
        if (!(obj is ILocateableApiObject element))
        {
            return null;
        }
        // The first possible location that resolves wins; an object that is not locatable, or has
        // no location that resolves, gives null.
        foreach(var location in element.LocationableObjectInfo.GetPossibleLocations(GetType()))
        {
            result = GetTreeElementUseHierarchy(location);
            if (result == null)
            {
                continue;
            }
            break;
        }
        return result;
    }

    public bool TreeElementCanAcceptEvent(TreeElement element, IPublisher publisher, SubscriptionInfo info, Event anEvent, out int eventTag)
    {
        // eventTag is taken from an int subscription Tag, otherwise 0, and is set even when the
        // event is rejected.
        eventTag = info.Tag is int tag ? tag : 0;
        if (!(anEvent is ValueChangedEvent ||
            anEvent is CollectionChangedEvent ||
            anEvent is NeedCalculatePropertyEvent ||
            anEvent is PropertyChangedEvent ||
            anEvent is StateChangedEvent ||
            anEvent is RightChangedEvent))
        {
            return false;
        }

        // Tree events and unimportant state changes are rejected even when they are of an accepted
        // kind.
        if (anEvent is VirtualTreeViewEvent || anEvent.IsUnimportantStateChangedEvent())
        {
            return false;
        }
        // From core-object publishers only state, right and property changes pass.
        if (publisher is ICoreObject && !(anEvent is StateChangedEvent || anEvent is RightChangedEvent || anEvent is PropertyChangedEvent))
        {
            return false;
        }
        return true;
    }

    internal void ElementChanged(TreeElement element, int tagObject)
    {
        lock (_locker)
        {
            // The depth is raised before dispatch, so ElementChanged calls made by handlers only
            // add to the queue and leave emitting to this call.
            _eventsLevel++;
            if (tagObject != 0)
            {
                if (tagObject == DisplayValueChangedTag)
                {
                    ElementOnDisplayValueChanged(element);
                }
                else if (tagObject == IconCodeChangedTag)
                {
                    ElementOnIconCodeChanged(element);
                }
                else if (tagObject == ChildrenChangedTag)
                {
                    ElementOnChildrenChanged(element);
                }
            }
            // Level 1 means no enclosing ElementChanged is still running; the queue is copied and
            // cleared before emitting, so handlers that reach this method again add to a fresh
            // list, which is emitted in turn until nothing more is queued.
            while (_eventsLevel == 1 && _events.Count > 0)
            {
                var events = _events.ToArray();
                _events.Clear();
                foreach (var virtualTreeViewEvent in events)
                {
                    EmitEvent(virtualTreeViewEvent);
                }
            }
            // The depth drops only after the flush loop, so events queued while emitting are
            // handled by that same loop.
            _eventsLevel--;
        }
    }
}
