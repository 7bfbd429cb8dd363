/*
 * Holds two separately switchable change events for a model-bound collection: CollChanged, raised
 * with the collection itself as sender, and the public CollectionChanged, which passes on the
 * caller's sender. Each raise method returns silently when its own flag is off.
 */
using System.Collections.Specialized;
using System.Threading;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Collections;

/// <summary>
/// Класс, описывающий базовую коллекцию
/// </summary>
internal class BaseCollection : UndoRedoElement, INotifyCollectionChanged
{
    public bool ExternalEventsEnabled { get; set; }
    public bool InternalEventsEnabled { get; set; }

    /// <summary>
    /// Reads true if either channel is on, but setting it switches both flags at once.
    /// </summary>
    public bool EventsEnabled
    {
        get => InternalEventsEnabled || ExternalEventsEnabled;
        set
        {
            InternalEventsEnabled = value;
            ExternalEventsEnabled = value;
        }
    }

    public BaseCollection(IModel model) : base(model)
    {
        // Only the internal channel starts on, so CollectionChanged stays silent until
        // ExternalEventsEnabled is set.
        InternalEventsEnabled = true;
    }

    public event NotifyCollectionChangedEventHandler? CollChanged;

    public void OnCollChange(object sender, NotifyCollectionChangedEventArgs eventArgs)
    {
        if (!InternalEventsEnabled)
            return;

        // Reading the delegate once through Interlocked gives a snapshot, so an unsubscribe from
        // another thread between the null check and the call cannot null it out.
        var handler = Interlocked.CompareExchange(ref CollChanged, null, null);
        handler?.Invoke(this, eventArgs);
    }

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public void OnCollectionChange(object sender, NotifyCollectionChangedEventArgs eventArgs)
    {
        if (!ExternalEventsEnabled)
            return;
        
        var handler = Interlocked.CompareExchange(ref CollectionChanged, null, null);
        handler?.Invoke(sender, eventArgs);
    }
}
