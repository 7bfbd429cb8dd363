/*
 * Declares a model object that carries a readable and writable ApplicabilityKind, on top of the
 * identity, subscription, storage and lifecycle contracts it inherits.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability {
    public interface IApplicableApiObject : Wrapper.Common.Extensions.Model.IAbleToHaveId, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie {
        ApplicabilityKind Applicability { get; set; }
    }
}
