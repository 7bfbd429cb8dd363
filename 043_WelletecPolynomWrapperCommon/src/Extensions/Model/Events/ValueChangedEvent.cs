/*
 * Change event with no payload; its ToString returns the text ValueChangedEvent.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class ValueChangedEvent : Event
{
    public override string ToString()
    {
        return nameof(ValueChangedEvent);
    }
}
