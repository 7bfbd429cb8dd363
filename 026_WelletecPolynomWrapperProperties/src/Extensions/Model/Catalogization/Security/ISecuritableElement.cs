/*
 * Describes an element that sits in a security tree. It links to its element security, a group
 * with security, its parent element and a collection of child elements, and exposes a Right value.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface ISecuritableElement : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        IElementSecurity ElementSecurity { get; }

        IGroupWithSecurity GroupWithSecurity { get; }

        ISecuritableElement ParentSecuritableElement { get; }

        IModelCollection<ISecuritableElement> ChildSecuritableElements { get; }

        /// <summary>
        /// Typed with the engine concurrency package Right, not with any of the right interfaces in
        /// this namespace.
        /// </summary>
        Welletec.Polynom.Engine.Concurrency.Package.Right Right { get; }
    }
}
