/*
 * Base contract for property values whose payload is a byte array; the binary and image value
 * interfaces extend it and each redeclares Value with new.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties {
    public interface IRawPropertyValue : Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue {
        byte[] Value { get; set; }
    }
}
