/*
 * Builds a preview of what deleting a group would remove: the groups below it, and the elements
 * held by the group and by those groups. GroupDeleteStatistic registers two items in DefineItems
 * and exposes them by enum value. The GetStatistic extension creates the statistic and fills it
 * according to its StatisticOptions flags. With None, nothing is gathered.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Statistic
{
    public class GroupDeleteStatistic : CustomStatistic
    {
        public GroupDeleteStatistic(IGroup group, StatisticOptions options, GroupDeleteStatisticOptions optionsEx, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry) : base(group, options, objectIdGenerator, commonModelRegistry)
        {
            OptionsEx = optionsEx;
        }

        public GroupDeleteStatisticOptions OptionsEx { get; private set; }

        /// <summary>
        /// Typed indexer over the base integer indexer; the enum value is the key DefineItems
        /// registered the item under.
        /// </summary>
        public IStatisticItem this[GroupDeleteStatisticItem item] => this[(int)item];

        public override void DefineItems()
        {
            AddItem((int)GroupDeleteStatisticItem.GroupsWillBeDeleted, StringResources.StandartReferenceGroupsWillBeDeleted);
            AddItem((int)GroupDeleteStatisticItem.ElementsWillBeDeleted, StringResources.StandartReferenceElementsWillBeDeleted);
        }
    }

    public static class GroupStatisticExtensions
    {
        public static GroupDeleteStatistic GetStatistic(this IGroup group, StatisticOptions options, GroupDeleteStatisticOptions optionsEx, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry)
        {
            var statistic = new GroupDeleteStatistic(group, options, optionsEx, objectIdGenerator, commonModelRegistry);

            if (statistic.Options != StatisticOptions.None)
            {
                // The All flag makes each item collect the objects themselves, while the Count
                // flag only stores a number; both can apply at once.
                var countingItemCounts = statistic.Options.HasFlag(StatisticOptions.All);
                var countingItemInformations = statistic.Options.HasFlag(StatisticOptions.Count);
                if (countingItemCounts)
                {
                    // Only the nodes from AllChildNodes are listed; the group itself is not
                    // counted among the groups to delete.
                    statistic[GroupDeleteStatisticItem.GroupsWillBeDeleted].AddRange(group.AllChildNodes);
                }
                if (countingItemInformations)
                {
                    statistic[GroupDeleteStatisticItem.GroupsWillBeDeleted].Count = group.AllChildNodes.Count();
                }

                // The group itself heads the list so that its own elements are counted too. For
                // example, if AllChildNodes yields two groups and the three groups hold 3, 1 and 1
                // elements, groups count 2 and elements 5.
                var allChildGroups = new List<IGroup> { group };
                allChildGroups.AddRange(group.AllChildNodes.OfType<IGroup>());
                // Every group must also be an IMultiGroup or the cast throws; there is no
                // de-duplication, so an element under two of these groups appears twice.
                var elements = allChildGroups.SelectMany(item => ((IMultiGroup)item).ChildElements).ToList();
                if (countingItemCounts)
                {
                    statistic[GroupDeleteStatisticItem.ElementsWillBeDeleted].AddRange(elements);
                }
                if (countingItemInformations)
                {
                    statistic[GroupDeleteStatisticItem.ElementsWillBeDeleted].Count = elements.Count;
                }
            }

            return statistic;
        }
    }

}
