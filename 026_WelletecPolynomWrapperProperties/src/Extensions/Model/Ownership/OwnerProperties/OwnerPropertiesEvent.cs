/*
 * Event that carries a ModifiedProperies value through the subscription system's Event type. The
 * value is fixed in the constructor and read-only afterwards.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public class OwnerPropertiesEvent : Event
{
    public OwnerPropertiesEvent(ModifiedProperies modifiedProperies)
    {
        ModifiedProperties = modifiedProperies;
    }

    public ModifiedProperies ModifiedProperties { get; }
}
