/*
 * Builds delete statistics for a concept property source. The constructor hands the source, the
 * standard options and the registry's id generator to CustomStatistic and keeps the extra delete
 * options. DefineItems registers two items keyed by enum values cast to int, and the indexer reads
 * items back through the same cast.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    public class ConceptPropertySourceDeleteStatistic : CustomStatistic
    {
        #region Constructor
        public ConceptPropertySourceDeleteStatistic(
            IConceptPropertySource conceptPropertySource,
            StatisticOptions options,
            ConceptPropertySourceDeleteStatisticOptions optionsEx,
            IPropertiesModelRegistry registry) :
            base(conceptPropertySource, options, registry.CommonModelRegistry.ObjectIdGenerator, registry.CommonModelRegistry)
        {
            // Set only here; the private setter keeps the extra options fixed for the life of the
            // statistic.
            OptionsEx = optionsEx;
        }
        #endregion

        #region Properties
        public ConceptPropertySourceDeleteStatisticOptions OptionsEx { get; private set; }
        public IStatisticItem this[ConceptPropertySourceDeleteStatisticItem item]
        {
            get { return base[(int)item]; }
        }
        #endregion

        #region Methods
        public override void DefineItems()
        {
            // Item keys are the enum values cast to int, the same cast the indexer applies, so
            // each new enum member needs a matching AddItem here.
            AddItem((int)ConceptPropertySourceDeleteStatisticItem.ConceptsContainsThis, StringResources.ConceptsPropertySourceDeleteContainsThis);
            AddItem((int)ConceptPropertySourceDeleteStatisticItem.ElementsWillLoseProperty, StringResources.ConceptsPropertyElementsWillLoseProperty);
        }
        #endregion        
    }
}
