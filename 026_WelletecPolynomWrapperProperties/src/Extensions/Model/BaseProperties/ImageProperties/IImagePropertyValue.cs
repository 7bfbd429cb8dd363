/*
 * Describes an image property value with the same shape as the binary one: a byte array Value over
 * IRawPropertyValue, a separate Size and a typed Data object.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties {
    public interface IImagePropertyValue : IRawPropertyValue, Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue, Welletec.Polynom.Common.Values.Raw.IRawValue {
        new byte[] Value { get; set; }
        /// <summary>
        /// Settable on its own; this contract does not derive it from the length of Value.
        /// </summary>
        int Size { get; set; }
        IImagePropertyValueData Data { get; }
    }
}
