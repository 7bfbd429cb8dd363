/*
 * Holds a concept's deletion statistics as three items, each registered under a
 * ConceptDeleteStatisticItem value cast to int. The enum indexer reads them back through the base
 * int indexer, so the keys passed to AddItem and the enum indexer's keys must stay the same
 * values.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Statistic
{
    /// <summary>
    /// Статистика удаления концепта
    /// </summary>
    public class ConceptDeleteStatistic: CustomStatistic
    {
        /// <inheritdoc />
        public ConceptDeleteStatistic(IConcept statisticObject,
                                      StatisticOptions options,
                                      IObjectIdGenerator objectIdGenerator,
                                      ICommonModelRegistry commonModelRegistry)
            : base(statisticObject, options, objectIdGenerator, commonModelRegistry)
        {
        }

        /// <inheritdoc />
        public IStatisticItem this[ConceptDeleteStatisticItem item] => base[(int)item];

        /// <inheritdoc />
        public override void DefineItems()
        {
            // Each item is keyed by the same int that the enum indexer passes to the base indexer,
            // and it gets a display caption from StringResources.
            AddItem((int)ConceptDeleteStatisticItem.PropertiesOfTheConcept, StringResources.ConceptDeleteStatisticPropertiesOfTheConcept);
            AddItem((int)ConceptDeleteStatisticItem.PropertiesThatChildConceptsWillLose, StringResources.ConceptDeleteStatisticPropertiesThatChildConceptsWillLose);
            AddItem((int)ConceptDeleteStatisticItem.ElementsWillLoseProperty, StringResources.ConceptDeleteStatisticElementsWillLoseProperty);
        }
    }
}
