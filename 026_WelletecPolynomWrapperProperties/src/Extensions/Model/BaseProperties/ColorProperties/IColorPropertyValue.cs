/*
 * Describes a property value holding a System.Drawing.Color, exposed as Color and through a typed
 * Data object.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties {
    public interface IColorPropertyValue : Ownership.IPropertyValue, Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Wrapper.Common.Extensions.Model.IAbleToDie, Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon, Welletec.Polynom.Common.Values.IAbstractValue, Welletec.Polynom.Common.Values.Color.IColorValue {
        /// <summary>
        /// Marked new, so code holding this interface binds to this System.Drawing.Color member
        /// rather than to any inherited Color.
        /// </summary>
        new System.Drawing.Color Color { get; set; }
        IColorPropertyValueData Data { get; }
    }
}
