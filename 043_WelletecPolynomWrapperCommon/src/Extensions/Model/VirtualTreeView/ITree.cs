/*
 * A virtual tree view over model objects. It exposes a root object and its root element, the
 * current filter and its options, and a hook for filter changes. It builds elements, children and
 * ancestor hierarchies for locations or objects. Through the publisher and subscription interfaces
 * it also decides whether an element accepts an event, returning a tag through an out parameter.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;

using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

public interface ITree : ILocationProducer, IPublisher, ISubscriptionMember, IStoreable, IIdentificable
{
    void OnFilterChanged();
    // ReSharper disable once ReturnTypeCanBeNotNullable
    IIdentificable Root { get; }
    TreeElement RootNode { get; }
    bool UseSubscriptions { get; }
    VirtualTreeFilter Filter { get; }
    string FilterString { get; }
    bool IsFiltered { get; }
    TreeFilterOptions FilterOptions { get; }
    TreeElement CreateElement(IIdentificable innerObject, TreeElementChildren containingCollection);
    void SubscribeDisplayValue(TreeElement element);
    string GetDisplayValue(object @object);
    void SubscribeIconCode(TreeElement element);
    Int32 GetIconCode(TreeElement element);
    /// <summary>
    /// Fills the caller's result list instead of returning a new one.
    /// </summary>
    void GetChildren(TreeElement element, IIdentificable innerObject, List<IIdentificable> result);
    void BuildHierarchy(Location location, List<IIdentificable> hierarchy);
    TreeElement EnsureTreeElementByLocation(Location location);
    TreeElement EnsureTreeElement(object obj);
    bool TreeElementCanAcceptEvent(TreeElement element, IPublisher publisher, SubscriptionInfo info, Event anEvent, out Int32 eventTag);
}
