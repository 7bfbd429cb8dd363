/*
 * Wraps one value of a model element with change events and undo support. Assigning Value with a
 * real change opens an undo group on the notifier, raises Changing, runs a
 * PropertyValueChangeCommand through the notifier, raises Changed, then closes the group, so work
 * done by handlers lands in the same group. SetValue and SetValueAndRaise store the value directly
 * with no command: they raise only ValueChange, and SetValueAndRaise also raises PropertyChanged
 * on the notifier.
 */
using System.ComponentModel;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    class EventedProperty<T>
    {
        private T _value = default!;

        public event PropChangeEventHandler? Changing;

        public void OnChanging(object? sender, PropChangeEventArgs eventArgs)
        {
            this.Changing?.Invoke(sender, eventArgs);
        }

        public event PropChangeEventHandler? Changed;

        public void OnChanged(object? sender, PropChangeEventArgs eventArgs)
        {
            this.Changed?.Invoke(sender, eventArgs);
        }

        public event ValueChangeEventHandler? ValueChange;

        public void OnValueChanged()
        {
            this.ValueChange?.Invoke();
        }

        public T Value
        {
            get => this._value;
            set
            {
                // Equal values, judged by the default comparer for T, return before any group
                // opens, so no event or command follows; for a reference type that does not
                // override Equals this is an identity check.
                if (this.EqualTo(value))
                    return;

                this.Notifier.BeginUndoGroup();
                try
                {
                    var eventArgs = new PropChangeEventArgs(this.PropertyName, this._value, value);
                    // Changing is raised before the command, while the field still holds the old
                    // value, so handlers can read the current state and queue their own commands
                    // into the open group.
                    this.OnChanging(this.Notifier, eventArgs);
                    this.Notifier.ExecuteCommand(new PropertyValueChangeCommand<T>(this, value));
                    this.OnChanged(this.Notifier, eventArgs);
                }
                finally
                {
                    // The finally keeps BeginUndoGroup and EndUndoGroup paired even when a handler
                    // or the command throws.
                    this.Notifier.EndUndoGroup();
                }
            }
        }

        public UndoRedoElement Notifier { get; }

        public String PropertyName { get; set; }

        public EventedProperty(UndoRedoElement notifier, String propertyName)
        {
            this.PropertyName = propertyName;
            this.Notifier = notifier;
        }

        public bool EqualTo(T value)
        {
            return EqualityComparer<T>.Default.Equals(this._value, value);
        }

        private void AssignValue(T value)
        {
            if (this.EqualTo(value))
                return;

            // ValueChange fires only after the field actually changes, from every path that
            // reaches AssignValue.
            this._value = value;
            this.OnValueChanged();
        }

        public void SetValue(T value)
        {
            this.AssignValue(value);
        }

        public void SetValueAndRaise(T value)
        {
            this.AssignValue(value);
            this.RaiseNotifyChanged();
        }

        public void RaiseNotifyChanged()
        {
            this.Notifier.OnPropertyChanged(new PropertyChangedEventArgs(this.PropertyName));
        }

        public void UnsubscribeAll()
        {
            this.Changing = null;
            this.Changed = null;
            this.ValueChange = null;
        }
    }
}
