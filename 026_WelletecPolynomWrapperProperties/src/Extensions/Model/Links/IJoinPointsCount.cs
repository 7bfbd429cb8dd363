/*
 * Describes a join-point count in one of two forms: a single Value, or a range from MinValue to
 * MaxValue, with IsRange marking which form is in use. Each bound, and the single value, has its
 * own infinity flag.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;

    public interface IJoinPointsCount : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        IJoinPointsCountData Data { get; }

        bool IsRange { get; set; }

        int Value { get; set; }

        bool IsValueInfinity { get; set; }

        int MinValue { get; set; }

        bool IsMinValueInfinity { get; set; }

        int MaxValue { get; set; }

        bool IsMaxValueInfinity { get; set; }        
    }
}
