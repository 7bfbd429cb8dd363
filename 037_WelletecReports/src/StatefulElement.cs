/*
 * Base class for model elements that track a lifecycle state and notify listeners when it changes.
 * SetState consults a fixed transition table, calls OnStateChangingOverride, stores the state,
 * raises the public StateChanged and the private OnStateChanged events, and ends with
 * OnStateChangedOverride, so derived classes can act both before and after the switch. The
 * SetField helpers and OnSubordinateCollectionChanged route edits into a Changed state.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Welletec.Reports.ComInterop;

namespace Welletec.Reports;

/// <summary>
/// Represents element that can have several states
/// </summary>
[ComDefaultInterface(typeof(IStatefulElement))]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IStatefulElementEvents))]
[ComVisible(false)]
public abstract class StatefulElement : IStatefulElement
{
    /// <summary>
    /// The table is indexed [current, requested] by the enum's byte values; a false entry makes
    /// SetState ignore the request without error.
    /// </summary>
    private static readonly bool[,] _StateChangingMatrix = new[,]
    {
        { true, false, true, true },
        { true, false, false, true },
        { true, false, true, true },
        { false, false, false, true }
    };

    internal StatefulElement()
    {
        // Derived types that call this constructor start out Normal.
        State = StatefulElementState.Normal;
    }

    internal StatefulElement(StatefulElementState initalState)
    {
        State = initalState;
    }

    /// <summary>
    /// Occurs when state of the current <see cref="StatefulElement"/> changed
    /// </summary>
    public event EventHandler StateChanged;

    StatefulElementState IStatefulElement.State => State;

    /// <summary>
    /// Represents the current state of the <see cref="StatefulElement"/>
    /// </summary>
    public StatefulElementState State { get; private set; }

    /// <summary>
    /// Sets the specified state in <see cref="State"/>
    /// </summary>
    /// <param name="state">The state to set in <see cref="State"/></param>
    public void SetState(StatefulElementState state)
    {
        // A request equal to the current state is ignored too, so repeated SetState(Changed) calls
        // raise the events only once.
        if (State == state || !_StateChangingMatrix[(byte)State, (byte)state])
            return;

        OnStateChangingOverride(state);
        var previousState = State;
        State = state;
        StateChanged?.Invoke(this, EventArgs.Empty);
        // This event receives the previous state, because State already holds the new one.
        OnStateChanged?.Invoke(previousState);
        // After Destroyed has been announced, every handler is removed from both events, so the
        // element stops referencing its subscribers and no later transition reaches them.
        if (State == StatefulElementState.Destroyed)
        {
            if (StateChanged != null)
            {
                foreach (var handler in StateChanged.GetInvocationList().OfType<EventHandler>())
                {
                    StateChanged -= handler;
                }
            }
            if (OnStateChanged != null)
            {
                foreach (var handler in OnStateChanged.GetInvocationList().OfType<StatefulElementStateChangedEventHandler>())
                {
                    OnStateChanged -= handler;
                }
            }
        }
        // This runs last, after any handler removal, so overrides see the final State and their
        // propagation to children or owners happens after listeners were notified.
        OnStateChangedOverride();
    }

    protected virtual void OnStateChangingOverride(StatefulElementState newState)
    {
    }

    protected virtual void OnStateChangedOverride()
    {
    }

    protected virtual void OnSubordinateCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        this.SetState(StatefulElementState.Changed);
    }

    protected virtual bool SetField<T>(ref T field, T value)
    {
        // Returns false without touching state when the value is unchanged.
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        this.SetState(StatefulElementState.Changed);
        return true;
    }

    protected virtual bool SetField<T>(ref T field, T value, Action check)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        // The check runs only for a real change and before assignment, so a check that throws
        // leaves the field as it was.
        check?.Invoke();
        field = value;
        this.SetState(StatefulElementState.Changed);
        return true;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    private event StatefulElementStateChangedEventHandler OnStateChanged;
}
