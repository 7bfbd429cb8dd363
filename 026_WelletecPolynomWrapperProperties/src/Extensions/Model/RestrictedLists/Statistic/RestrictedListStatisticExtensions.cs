/*
 * Builds the statistic for a restricted list. It creates a RestrictedListStatistic, fills its All
 * item with the list's owners that are group property owners, and returns the items.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.Statistic
{
    public static class RestrictedListStatisticExtensions
    {
        public static IReadOnlyList<IStatisticItem> GetStatistic(this IRestrictedList restrictedList, IPropertiesModelRegistry registry,
            StatisticOptions options, IObjectIdGenerator objectIdGenerator)
        {
            var statistic = new RestrictedListStatistic(restrictedList, options, objectIdGenerator, registry.CommonModelRegistry);
            // OfType keeps only IGroupPropertyOwner instances and drops nulls and owners of other
            // types.
            var owners = restrictedList.Owners.OfType<IGroupPropertyOwner>();
            statistic[RestrictedListStatisticItem.All].AddRange(owners);

            // All is the only item, so it is the only entry returned.
            return statistic.Items;
        }
    }
}
