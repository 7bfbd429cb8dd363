/*
 * Property event naming a changed property; its ToString shows it as PropertyChangedEvent(name).
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class PropertyChangedEvent : PropertyEvent
{
    public PropertyChangedEvent(string propertyName)
        : base(propertyName)
    {

    }

    public override string ToString()
    {
        return $"PropertyChangedEvent({PropertyName})";
    }
}
