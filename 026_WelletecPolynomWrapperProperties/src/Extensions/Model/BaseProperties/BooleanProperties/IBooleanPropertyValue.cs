/*
 * Describes a property value holding a bool, exposed as Value and through a typed Data object,
 * alongside the shared property value contracts.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties {
    public interface IBooleanPropertyValue : Welletec.Polynom.Common.Values.Boolean.IBooleanValue, Welletec.Polynom.Common.Values.IAbstractValue, Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon {
        /// <summary>
        /// Marked new, so code holding this interface binds to this bool Value rather than to any
        /// inherited member of the same name.
        /// </summary>
        new bool Value { get; set; }
        IBooleanPropertyValueData Data { get; }
    }
}
