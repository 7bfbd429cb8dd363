/*
 * Binds a contract property to a link. It records the property, the link definition end the
 * property belongs to, and the linkable item currently set. It can also act as a publisher in the
 * subscription system.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    public interface ILinkedPropertyInfo : Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IPublisher, ISubscriptionMember
    {
        IContractProperty Property { get; set; }

        ILinkDefinitionEnd LinkDefinitionEnd { get; }
        ILinkable LinkableItem { get; set; }
    }
}
