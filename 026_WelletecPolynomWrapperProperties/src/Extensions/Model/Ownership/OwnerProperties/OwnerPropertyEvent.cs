/*
 * Event that carries one PropertyValueDifference, such as the flags
 * PropertySnapshot.CheckDifference returns. The value is fixed at construction and cannot change.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public class OwnerPropertyEvent : Event
{
    public PropertyValueDifference Difference { get; }

    public OwnerPropertyEvent(PropertyValueDifference difference)
    {
        Difference = difference;
    }
}
