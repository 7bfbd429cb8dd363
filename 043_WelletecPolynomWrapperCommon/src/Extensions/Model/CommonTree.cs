/*
 * Tree base that shows an object by its Name when it is IAbleToHaveName and by its IconCode when
 * it is IAbleToHaveIcon, and defers to CoreTree for every other object. Each Subscribe override
 * and its Get counterpart use the same type test, so an element subscribes to the member it later
 * reads. Subscriptions go through a MemberProxy on the member name in SubscriptionMode.Hard.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public abstract class CommonTree : CoreTree
    {
        protected CommonTree(IModelRegistry modelRegistry, ISubscriptionsManager subscriptionsManager,
            IIdentificable root, IObjectIdGenerator objectIdGenerator, string className)
            : base(modelRegistry, subscriptionsManager, root, objectIdGenerator, className)
        {
        }

        public override void SubscribeDisplayValue(TreeElement element)
        {
            if (element.InnerObject is IAbleToHaveName p)
                element.SubscribeDisplayValue(new MemberProxy(p, "Name", SubscriptionMode.Hard));
            else
                base.SubscribeDisplayValue(element);
        }

        public override string GetDisplayValue(object @object)
        {
            // A null object fails the type test and is passed on to the base.
            return @object is not IAbleToHaveName named ? base.GetDisplayValue(@object) : named.Name;
        }
        public override void SubscribeIconCode(TreeElement element)
        {
            if (element.InnerObject is IAbleToHaveIcon p)
                element.SubscribeIconCode(new MemberProxy(p, "IconCode", SubscriptionMode.Hard));
            else
                base.SubscribeIconCode(element);
        }

        public override int GetIconCode(TreeElement element)
        {
            return element.InnerObject is IAbleToHaveIcon icon ? icon.IconCode : base.GetIconCode(element);
        }
    }
}
