/*
 * Event data for a property change: the property's name and its values before and after, set once
 * in the constructor and read-only afterwards.
 */
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    public class PropChangeEventArgs : EventArgs
    {
        public String PropertyName { get; }
        public Object? OldValue { get; }
        public Object? NewValue { get; }

        public PropChangeEventArgs(String propertyName, Object? oldValue, Object? newValue)
        {
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
