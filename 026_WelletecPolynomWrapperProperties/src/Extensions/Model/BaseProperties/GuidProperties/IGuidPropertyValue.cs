/*
 * Describes a property value holding a System.Guid, with a typed Data object. Among the property
 * value interfaces here, it alone also takes IInNeedToCompleteCreate.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties {
    public interface IGuidPropertyValue : Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue, Welletec.Polynom.Common.Values.Guid.IGuidValue, Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate {
        /// <summary>
        /// Marked new, so code holding this interface binds to this Guid-typed Value.
        /// </summary>
        new System.Guid Value { get; set; }
        IGuidPropertyValueData Data { get; }
    }
}
