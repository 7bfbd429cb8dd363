/*
 * Defines statistics for a restricted list with a single item, All, labelled from string
 * resources. Items can be indexed by the enum as well as by number.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.Statistic
{
    public class RestrictedListStatistic : CustomStatistic
    {
        public RestrictedListStatistic(object statisticObject, StatisticOptions options, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
            : base(statisticObject, options, objectIdGenerator, commonModelRegistry)
        {
        }

        /// <summary>
        /// The enum is cast to its integer value to pick the matching base item.
        /// </summary>
        public IStatisticItem this[RestrictedListStatisticItem item] => this[(int)item];

        public override void DefineItems()
        {
            // All is the only item defined, so indexing any other enum value finds nothing defined
            // here.
            AddItem((int)RestrictedListStatisticItem.All, StringResources.RestrictedListObjectsAndDocuments);
        }
    }
}
