/*
 * Exposes the base comparing condition under an element-specific interface, adding no logic of its
 * own.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class ComparingConditionForElement : ComparingCondition, IComparingConditionForElement
    {
        /// <summary>
        /// Passes all three arguments to the base constructor in the same order, unchanged.
        /// </summary>
        public ComparingConditionForElement(IComparingConditionForPropertyOwnerData comparingCondition, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(comparingCondition, registry, subscriptionsManager) { }
    }
}
