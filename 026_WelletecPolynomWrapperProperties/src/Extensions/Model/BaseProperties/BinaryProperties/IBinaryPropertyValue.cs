/*
 * Describes a binary property value: a byte array payload over the raw property value contract,
 * with a separately settable Size and a typed Data object.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties {
    public interface IBinaryPropertyValue : IRawPropertyValue, Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue, Welletec.Polynom.Common.Values.Raw.IRawValue {
        /// <summary>
        /// Declared with new beside IRawPropertyValue.Value; one public byte[] property in a class
        /// satisfies both, or explicit implementations can separate them.
        /// </summary>
        new byte[] Value { get; set; }
        int Size { get; set; }
        IBinaryPropertyValueData Data { get; }
    }
}
