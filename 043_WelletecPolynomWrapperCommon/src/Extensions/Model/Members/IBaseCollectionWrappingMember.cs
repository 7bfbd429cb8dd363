/*
 * Declares a subscriber member that exposes a derived model collection and refreshes it through
 * Update.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    public interface IBaseCollectionWrappingMember<out TResult> : ISubscriber
    {
        IDerivedModelCollection<TResult> Collection { get; }
        void Update();
    }
}
