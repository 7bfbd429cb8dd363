using System.Runtime.CompilerServices;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Common.Subscriptions;
using Xunit;

namespace Welletec.Polynom.Tools.Tests;

public class SubscriptionTests
{
    private sealed class Recorder : Subscriber
    {
        private readonly List<string> _log;
        private readonly string _name;

        public Recorder(ISubscriptionsManager manager, List<string> log, string name) : base(manager)
        {
            _log = log;
            _name = name;
        }

        protected override void DefaultEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
            => _log.Add(_name);
    }

    [Fact]
    public void Events_ReachSubscribersByPriority_AndStopWhenUnsubscribed()
    {
        using var manager = new SubscriptionsManager();
        var log = new List<string>();
        var publisher = new PublisherSubscriber(manager);
        var low = new Recorder(manager, log, "low");
        var high = new Recorder(manager, log, "high");
        low.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Lowest));
        high.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Highest));

        publisher.EmitEvent(new Event());
        Assert.Equal(new[] { "high", "low" }, log);
        Assert.Same(publisher, Assert.Single(low.Publishers));
        Assert.Equal(2, publisher.Subscribers.Count());

        log.Clear();
        manager.Freeze();
        publisher.EmitEvent(new Event());
        Assert.Empty(log);
        manager.Unfreeze();
        Assert.Equal(2, log.Count);

        log.Clear();
        low.UnSubscribeAllPublishers();
        publisher.EmitEvent(new Event());
        Assert.Equal(new[] { "high" }, log);
        Assert.Empty(low.Publishers);

        publisher.UnSubscribeAllSubscribers();
        publisher.EmitEvent(new Event());
        Assert.Equal(new[] { "high" }, log);
        Assert.Empty(high.Publishers);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference SubscribeWeakly(ISubscriptionsManager manager, IPublisher publisher, List<string> log)
    {
        var weak = new Recorder(manager, log, "weak");
        weak.SubscribeTo(publisher, new SubscriptionInfo(), SubscriptionMode.Weak);
        return new WeakReference(weak);
    }

    [Fact]
    public void WeakSubscription_EndsWithItsSubscriber_HardOneKeepsIt()
    {
        using var manager = new SubscriptionsManager();
        var log = new List<string>();
        var publisher = new PublisherSubscriber(manager);
        var weak = SubscribeWeakly(manager, publisher, log);
        new Recorder(manager, log, "hard").SubscribeTo(publisher, new SubscriptionInfo());

        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        Assert.False(weak.IsAlive);
        publisher.EmitEvent(new Event());
        Assert.Equal(new[] { "hard" }, log);
    }

    [Fact]
    public void ReusableSubscriber_RefreshesItsPublishersOnEachEvent()
    {
        using var manager = new SubscriptionsManager();
        var first = new PublisherSubscriber(manager);
        var second = new PublisherSubscriber(manager);
        var current = new List<IPublisher> { first };
        var received = new List<IPublisher>();
        var subscriber = new SubscribersFactory().CreateSubscriber(manager, (p, s, i, e) => received.Add(p), () => current);

        current = new List<IPublisher> { second };
        first.EmitEvent(new Event());
        // The event itself arrives; the publisher set is now the second one only.
        second.EmitEvent(new Event());
        first.EmitEvent(new Event());
        Assert.Equal(new IPublisher[] { first, second }, received);
        Assert.Same(second, Assert.Single(manager.GetPublishers(subscriber)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Fill(ObjectCache<int, object> cache)
    {
        cache.Set(1, new object());
        cache.Set(2, new object());
    }

    [Fact]
    public void ObjectCache_ReleasesCollectedObjects_AndKeepsHeldOnes()
    {
        using var weakCache = new ObjectCache<int, object>(TimeSpan.Zero, ObjectCacheOptions.TrackReleasedKeys);
        using var hardCache = new ObjectCache<int, object>(TimeSpan.FromMinutes(5));
        Fill(weakCache);
        Fill(hardCache);
        var kept = new object();
        Assert.Same(kept, weakCache.Set(3, kept));

        var released = new List<int>();
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (weakCache.Count > 1 && DateTime.UtcNow < deadline)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Thread.Sleep(200);
        }

        Assert.False(weakCache.ContainsKey(1));
        Assert.Same(kept, weakCache.Get(3));
        weakCache.CleanUp(key => { lock (released) released.Add(key); });
        Assert.Equal(new[] { 1, 2 }, released.OrderBy(t => t));
        Assert.True(hardCache.ContainsKey(1) && hardCache.ContainsKey(2));
        GC.KeepAlive(kept);
    }

    [Fact]
    public void Internators_ShareOneInstancePerValue()
    {
        var a = new string('x', 5);
        var b = new string('x', 5);
        Assert.NotSame(a, b);
        Assert.Same(StringInternator.Instance.Add(a), StringInternator.Instance.Add(b));
        Assert.Same(string.Empty, StringInternator.Instance.Add(""));

        var internator = new TypedWeakReferenceInternator<string>();
        var reference = internator.TryAdd(a);
        Assert.Same(reference, internator.TryAdd(a));
        Assert.NotSame(reference, internator.TryAdd(b));
        Assert.Equal(2, internator.Count());
        Assert.True(internator.Remove(a));
        Assert.Same(b, Assert.Single(internator));
    }
}
