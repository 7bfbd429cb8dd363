/*
 * Runs one callback for events from a set of publishers, optionally narrowed to a single member of
 * each publisher. Publishers are kept as MemberProxyStruct keys in _publishers. A MemberProxy
 * contributes its own struct of publisher and member name; any other publisher gets a struct with
 * no member. Each delivery goes through OnEventProcessing, which checks the subscription info,
 * then EventCondition, then calls the stored delegate.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

public class MemberEventHandler : ISubscriber, ISubscriptionMember
{
    #region Fields, Constructor, Init

    /// <summary>
    /// Holds either an Action or the four-argument callback. It is null when only the protected
    /// constructor ran.
    /// </summary>
    private readonly Delegate _delegate;
    private readonly SubscriptionInfo _info;

    public MemberEventHandler(
        ISubscriptionsManager subscriptionsManager,
        SubscriptionInfo info,
        Action action)
        : this(subscriptionsManager, info)
    {
        _delegate = action;
    }

    public MemberEventHandler(
        ISubscriptionsManager subscriptionsManager,
        SubscriptionInfo info,
        Action<IPublisher, ISubscriber, SubscriptionInfo, Event> action)
        : this(subscriptionsManager, info)
    {
        _delegate = action;
    }

    private ManagedSet<MemberProxyStruct> _publishers = new(0);

    protected MemberEventHandler(
            ISubscriptionsManager subscriptionsManager,
            SubscriptionInfo info)
    {
        SubscriptionsManager = subscriptionsManager;
        _info = info;

        // Wired in the shared constructor. EventCondition has a setter and can be replaced later;
        // EventProcessing cannot.
        EventCondition = MemberEventCondition;
        EventProcessing = OnEventProcessing;
    }

    #endregion



    #region Methods
    
    /// <summary>
    /// Builds a new key set and swaps it in atomically with Interlocked.Exchange before disposing
    /// the old set. It then passes the real publishers behind the keys, with this handler's info
    /// and mode, to AssignPublishers.
    /// </summary>
    public void SetPublishers(ICollection<IPublisher> publishers, SubscriptionMode mode = default)
    {
        var entityCollection = new ManagedSet<MemberProxyStruct>(publishers.Count);
        foreach (var p in publishers)
        {
            if (p is MemberProxy memberProxy)
            {
                entityCollection.Add(memberProxy.Struct);
            }
            else
            {
                // Создаём вынужденно новый экземпляр структуры MemberProxyStruct, т.к. нет для IPublisher нет обратной ссылки p.Struct
                entityCollection.Add(new MemberProxyStruct(p, mode));
            }
        }

        var old = Interlocked.Exchange(ref _publishers, entityCollection);
        old?.Dispose();

        // The bag exists only for the AssignPublishers call and is disposed when the method
        // returns.
        using var managedBag = new ManagedBag<IPublisher>(_publishers.Count, true);
        managedBag.AddRange(_publishers.Select(t => t.RealPublisher));

        this.AssignPublishers(managedBag, _info, mode);
    }

    public void AddOnePublisher(IPublisher publisher, SubscriptionMode mode = default)
    {
        // Keys on the proxy's member but subscribes to the real publisher, because the proxy's
        // EmitEvent throws.
        if (publisher is MemberProxy memberProxy)
        {
            _publishers.Add(memberProxy.Struct);
            SubscriptionsManager.AddSubscription(this, memberProxy.RealPublisher, _info, mode);
            return;
        }

        // Создаём вынужденно новый экземпляр структуры MemberProxyStruct, т.к. нет для IPublisher нет обратной ссылки p.Struct
        _publishers.Add(new MemberProxyStruct(publisher, mode));
        SubscriptionsManager.AddSubscription(this, publisher, _info, mode);
    }

    public void RemoveOnePublisher(IPublisher publisher)
    {
        if (publisher is MemberProxy memberProxy)
        {
            _publishers.Remove(memberProxy.Struct);
            SubscriptionsManager.RemoveSubscription(this, memberProxy.RealPublisher, _info);
            return;
        }

        // Создаём новый экземпляр структуры MemberProxyStruct, чтобы синтетический publisher соответствовал тому, который мы ранее добавили
        _publishers.Remove(new MemberProxyStruct(publisher, default(SubscriptionMode)));
        SubscriptionsManager.RemoveSubscription(this, publisher, _info);
    }

    /// <summary>
    /// A PropertyEvent or MemberEvent matches a key made of the sender and the event's property or
    /// member name. Any other event, or a failed member match, falls back to a key for the whole
    /// publisher. All probe keys use the default mode.
    /// </summary>
    public bool MemberEventCondition(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        switch (anEvent)
        {
            case PropertyEvent propertyEvent when _publishers.Contains(new MemberProxyStruct(publisher, propertyEvent.PropertyName, default)):
            case MemberEvent memberEvent when _publishers.Contains(new MemberProxyStruct(publisher, memberEvent.Member.Name, default)):
                return true;
        }

        return _publishers.Contains(new MemberProxyStruct(publisher, default(SubscriptionMode)));
    }

    private void OnEventProcessing(
            IPublisher publisher,
            ISubscriber subscriber, 
            SubscriptionInfo info, 
            Event anEvent)
    {
        // Ignores deliveries made under a different subscription info.
        if (!info.Equals(_info))
        {
            return;
        }

        var condition = EventCondition(publisher, subscriber, info, anEvent);
        if (!condition)
        {
            return;
        }

        // Any other delegate, including null, throws InvalidOperationException.
        switch (_delegate)
        {
            case Action a:
                a();
                break;
            case Action<IPublisher, ISubscriber, SubscriptionInfo, Event> aa:
                aa(publisher, subscriber, info, anEvent);
                break;
            default:
                throw new InvalidOperationException();
        }
    }

    public override string ToString()
    {
        return $"{Target} {_delegate.Method.Name}({_publishers.Count})";
    }

    #endregion



    #region Properties

    public ISubscriptionsManager SubscriptionsManager { get; }

    public EventProcessing EventProcessing { get; }
    public Func<IPublisher, ISubscriber, SubscriptionInfo, Event, bool> EventCondition { get; set; }

    public IReadOnlyCollection<IPublisher> Publishers { get; set; }

    /// <summary>
    /// The object the callback is bound to; null for a static method.
    /// </summary>
    public object Target { get => _delegate.Target; }

    #endregion
}
