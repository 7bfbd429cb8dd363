/*
 * Base event carrying a property name, which MemberEventHandler uses to match an event to a
 * registered member.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class PropertyEvent : Event
{
    public readonly string PropertyName;
    public PropertyEvent(string propertyName)
    {
        PropertyName = propertyName;
    }
}
