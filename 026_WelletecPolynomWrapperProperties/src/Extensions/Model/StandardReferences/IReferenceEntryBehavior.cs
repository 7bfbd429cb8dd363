/*
 * Declares get, set and subscribe operations for an entry's IsEntry flag; SubscribeIsEntry returns
 * an IPublisher.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IReferenceEntryBehavior
    {
        bool GetIsEntry();
        void SetIsEntry(bool value);
        Welletec.Polynom.Common.Subscriptions.IPublisher SubscribeIsEntry();
    }
}
