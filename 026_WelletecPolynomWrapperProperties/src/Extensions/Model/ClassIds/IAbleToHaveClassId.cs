/*
 * Describes an object with a settable class id. It can report an effective class id and
 * recalculate the unique ids of its inheritors.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public interface IAbleToHaveClassId : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        string ClassId { get; set; }

        void RecalculateUniqueIdForInheritors();

        string GetEffectiveClassId();
    }
}
