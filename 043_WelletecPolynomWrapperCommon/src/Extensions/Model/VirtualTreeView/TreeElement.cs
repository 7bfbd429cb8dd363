using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

/// <summary>
/// One node of a virtual tree: wraps an inner object, builds its children on first read and
/// watches the publishers its tree names for the caption, the icon and the children, each under
/// the tree's tag for it.
/// </summary>
public class TreeElement : PublisherSubscriber, ILocationableObjectHolder, IIdentificable
{
    private static readonly SubscriptionInfo DisplayValueInfo = new(SubscriptionPriority.Normal, Tree.DisplayValueChangedTag);
    private static readonly SubscriptionInfo IconCodeInfo = new(SubscriptionPriority.Normal, Tree.IconCodeChangedTag);
    private static readonly SubscriptionInfo ChildrenInfo = new(SubscriptionPriority.Normal, Tree.ChildrenChangedTag);

    private readonly TreeElementChildren _containingCollection;
    private readonly TreeElementChildren _children;

    // What each tag watches: a member proxy is registered through its real publisher, as MemberEventHandler
    // does, and counts only for events that name its member; a plain publisher counts whole.
    private readonly HashSet<(SubscriptionInfo Info, MemberProxyStruct Member)> _watched = new();

    public TreeElement(IIdentificable innerObject, Tree tree, TreeElementChildren containingCollection,
        IModelRegistry modelRegistry, IObjectIdGenerator objectIdGenerator)
        : base(tree.SubscriptionsManager)
    {
        InnerObject = innerObject;
        Tree = tree;
        _containingCollection = containingCollection;
        _children = new TreeElementChildren(this);
        var id = objectIdGenerator.GenerateObjectId(nameof(TreeElement));
        TypeId = id.TypeId;
        ObjectId = id.Id;
        DisplayName = tree.GetDisplayValue(innerObject);
        IconCode = tree.GetIconCode(this);
        if (tree.UseSubscriptions)
        {
            tree.SubscribeDisplayValue(this);
            tree.SubscribeIconCode(this);
        }
    }

    public Tree Tree { get; }

    public IIdentificable InnerObject { get; }

    public object NodeObject => InnerObject;

    public short TypeId { get; }

    public int ObjectId { get; }

    public string DisplayName { get; set; }

    public int IconCode { get; set; }

    public TreeElement Parent => _containingCollection?.Owner;

    /// <summary>The parents from the outermost down to the direct parent.</summary>
    public IEnumerable<TreeElement> AllParents
    {
        get
        {
            var parents = new List<TreeElement>();
            for (var parent = Parent; parent != null; parent = parent.Parent)
                parents.Insert(0, parent);
            return parents;
        }
    }

    public bool IsInitialized { get; private set; }

    /// <summary>The children, built from the tree (filter applied) on first read.</summary>
    public TreeElementChildren Children
    {
        get
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                if (Tree.UseSubscriptions)
                    Tree.SubscribeChildren(this, InnerObject);
                foreach (var child in Tree.Filter.GetFinalResultFilteredChildren(this, InnerObject))
                    _children.Add(Tree.CreateElement(child, _children));
            }
            return _children;
        }
    }

    public void SubscribeDisplayValue(IPublisher publisher) => Subscribe(publisher, DisplayValueInfo);

    public void SubscribeIconCode(IPublisher publisher) => Subscribe(publisher, IconCodeInfo);

    // A model collection is both a publisher and a list of publishers: it is subscribed as a whole.
    [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    public void SubscribeChildren(IPublisher publisher) => Subscribe(publisher, ChildrenInfo);

    public void SubscribeChildren(IEnumerable<IPublisher> publishers)
    {
        foreach (var publisher in publishers)
            Subscribe(publisher, ChildrenInfo);
    }

    private void Subscribe(IPublisher publisher, SubscriptionInfo info)
    {
        if (publisher != null && SubscriptionsManager != null)
        {
            lock (_watched)
                _watched.Add((info, (publisher as MemberProxy)?.Struct ?? new MemberProxyStruct(publisher, default)));
            SubscriptionsManager.AddSubscription(this, (publisher as MemberProxy)?.RealPublisher ?? publisher, info);
        }
    }

    private bool Watches(SubscriptionInfo info, MemberProxyStruct member)
    {
        lock (_watched)
            return _watched.Contains((info, member));
    }

    private void UnSubscribe(SubscriptionInfo info)
    {
        lock (_watched)
            _watched.RemoveWhere(t => t.Info.Equals(info));
        SubscriptionsManager?.UnSubscribeAllPublishers(this, info);
    }

    public void UnSubscribeDisplayValue() => UnSubscribe(DisplayValueInfo);

    public void UnSubscribeIconCode() => UnSubscribe(IconCodeInfo);

    public void UnSubscribeChildren() => UnSubscribe(ChildrenInfo);

    /// <summary>Drops every subscription of this node and of its built subtree.</summary>
    public void UnSubscribeAndRemoveChildren()
    {
        lock (_watched)
            _watched.Clear();
        SubscriptionsManager?.UnSubscribeAllPublishers(this);
        foreach (var child in _children)
            child.UnSubscribeAndRemoveChildren();
        _children.Clear();
        IsInitialized = false;
    }

    protected override void DefaultEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
    {
        if ((Watches(info, new MemberProxyStruct(publisher, default)) || @event is PropertyEvent { PropertyName: { } name } && Watches(info, new MemberProxyStruct(publisher, name, default)))
            && Tree.TreeElementCanAcceptEvent(this, publisher, info, @event, out var eventTag))
            Tree.ElementChanged(this, eventTag);
    }

    /// <summary>Re-reads the children of every built node after the tree's filter changed.</summary>
    public void FilterChanged()
    {
        if (!IsInitialized)
            return;
        Tree.ElementChanged(this, Tree.ChildrenChangedTag);
        foreach (var child in _children.ToList())
            child.FilterChanged();
    }

    public int IndexOfChild(object innerObject) =>
        _children.Select(child => child.InnerObject).ToList().IndexOf(innerObject as IIdentificable);

    public void MoveChild(int oldIndex, int newIndex, object innerObject)
    {
        var child = _children[oldIndex];
        _children.RemoveAt(oldIndex);
        _children.Insert(newIndex, child);
    }

    public TreeElement InsertChild(int index, IIdentificable innerObject)
    {
        var child = Tree.CreateElement(innerObject, _children);
        _children.Insert(index, child);
        return child;
    }

    /// <summary>Takes out the children holding the given objects and returns them.</summary>
    public IEnumerable<TreeElement> RemoveChildren(IEnumerable<IIdentificable> innerObjects)
    {
        var objects = new HashSet<IIdentificable>(innerObjects);
        var removed = _children.Where(child => objects.Contains(child.InnerObject)).ToList();
        foreach (var child in removed)
            _children.Remove(child);
        return removed;
    }

    /// <summary>The child holding the object, or null when there is none.</summary>
    public TreeElement EnsureTreeElement(object innerObject) => GetChild(innerObject);

    public TreeElement GetChild(object innerObject) =>
        Children.FirstOrDefault(child => Equals(child.InnerObject, innerObject));

    public override string ToString() => DisplayName;
}

/// <summary>The children of one tree node.</summary>
public class TreeElementChildren : System.Collections.ObjectModel.Collection<TreeElement>
{
    public TreeElementChildren(TreeElement owner)
    {
        Owner = owner;
    }

    public TreeElement Owner { get; }
}

/// <summary>Raised on a tree node taken out of its tree.</summary>
public class TreeElementDeletedEvent : Event
{
}

/// <summary>
/// Compares a node's current children with the objects it should now hold.
/// </summary>
public class TreeElementListComparer
{
    private readonly TreeElement _element;

    public TreeElementListComparer(List<IIdentificable> newState, TreeElement element)
    {
        NewState = newState;
        _element = element;
        var oldState = element.Children.Select(child => child.InnerObject).ToList();
        NewObjects = newState.Except(oldState).ToList();
        DeletedObjects = oldState.Except(newState).ToList();
    }

    public IList<IIdentificable> NewState { get; }

    public IList<IIdentificable> NewObjects { get; }

    public IList<IIdentificable> DeletedObjects { get; }

    internal TreeElementListCompareResult Compare()
    {
        if (NewObjects.Count > 0 || DeletedObjects.Count > 0)
            return TreeElementListCompareResult.DifferentItems;
        return _element.Children.Select(child => child.InnerObject).SequenceEqual(NewState)
            ? TreeElementListCompareResult.Equal
            : TreeElementListCompareResult.OrderChanged;
    }
}
