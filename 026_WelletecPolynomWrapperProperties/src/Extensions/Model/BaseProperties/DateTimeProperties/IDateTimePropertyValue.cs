/*
 * Describes a property value holding a System.DateTime, with a UseTime flag that is settable apart
 * from the value, and a typed Data object.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties {
    public interface IDateTimePropertyValue : Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue, Welletec.Polynom.Common.Values.DateTime.IDateTimeValue {
        /// <summary>
        /// Independent of Value in this contract, so setting one does not require setting the
        /// other.
        /// </summary>
        bool UseTime { get; set; }
        /// <summary>
        /// Marked new, so code holding this interface binds to this DateTime Value.
        /// </summary>
        new System.DateTime Value { get; set; }
        IDateTimePropertyValueData Data { get; }
    }
}
