/*
 * Property event carrying the name of a property; its ToString renders that name as
 * NeedCalculateEvent(name).
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class NeedCalculatePropertyEvent : PropertyEvent
{
    public NeedCalculatePropertyEvent(string propertyName)
        : base(propertyName)
    {

    }

    public override string ToString()
    {
        return $"NeedCalculateEvent({PropertyName})";
    }
}
