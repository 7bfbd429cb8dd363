/*
 * Pairs a publisher with a member name so a subscriber can register for just that member. The
 * proxy serves only as a key. Equality and hashing defer to its MemberProxyStruct, EmitEvent
 * throws NotSupportedException and SubscriptionsManager returns null, so subscriptions must target
 * RealPublisher.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

public class MemberProxy : IPublisher, ISubscriptionMember
{
    #region Constructor

    public MemberProxy(IPublisher publisher, string memberName, SubscriptionMode mode = default)
    {
        // A null publisher is rejected with NullReferenceException.
        if (publisher == null)
        {
            throw new NullReferenceException();
        }

        Struct = new MemberProxyStruct(publisher, memberName, mode);
    }

    public override bool Equals(object obj)
    {
        return obj is MemberProxy other && Struct.Equals(other.Struct);
    }

    public override int GetHashCode()
    {
        return Struct.GetHashCode();
    }

    #endregion



    #region Properties

    public ISubscriptionsManager SubscriptionsManager { get => null; }

    public bool CanEmit { get; set; }

    public IEnumerable<ISubscriber> Subscribers { get; set; }

    public IPublisher RealPublisher { get => Struct.RealPublisher; }

    public string PropertyName { get => Struct.PropertyName; }

    public MemberProxyStruct Struct { get; }

    #endregion



    #region Methods

    public void EmitEvent(Event anEvent)
    {
        throw new NotSupportedException();
    }

    public override string ToString()
    {
        return $"MP: {RealPublisher}[{PropertyName}]";
    }

    #endregion
}
