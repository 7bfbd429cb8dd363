/*
 * Builds and fills a ConceptDeleteStatistic for a concept that is being deleted. The result is
 * created first, and nothing more is done when the options are None. Otherwise each of three items
 * gets a Count, a list of objects, or both, according to the Count and Objects flags. The three
 * items are the concept's own property sources, the subconcepts' property sources owned by this
 * concept, and the distinct contract realizers of the concept and its subconcepts.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Statistic
{
    /// <summary>
    /// Методы-расширения для статистики удаления концепта
    /// </summary>
    public static class ConceptDeleteStatisticExtensions
    {
        /// <summary>
        /// Cоздать статистику для удаления концепта
        /// </summary>
        /// <param name="concept">Концепт, для которого создаётся статистика</param>
        /// <param name="options">Создаваемые элементы статистики</param>
        /// <param name="objectIdGenerator">Генератор object id</param>
        /// <param name="commonModelRegistry">Общий реестр моделей</param>
        /// <returns>Экземпляр статистики для удаления концепта</returns>
        public static ConceptDeleteStatistic GetStatistic(this IConcept concept,
                                                          StatisticOptions options,
                                                          IObjectIdGenerator objectIdGenerator,
                                                          ICommonModelRegistry commonModelRegistry)
        {
            var result = new ConceptDeleteStatistic(concept, options, objectIdGenerator, commonModelRegistry);

            // Returning here leaves every item exactly as the constructor left it.
            if (result.Options == StatisticOptions.None)
                return result;

            // Count and Objects are tested separately, so both may be filled; AllPropertySources
            // is enumerated once for the count and again for the objects.
            if (result.Options.HasFlag(StatisticOptions.Count))
                result[ConceptDeleteStatisticItem.PropertiesOfTheConcept].Count = concept.AllPropertySources.Count();

            if (result.Options.HasFlag(StatisticOptions.Objects))
                result[ConceptDeleteStatisticItem.PropertiesOfTheConcept]
                   .AddRange(concept.AllPropertySources);

            // The result is null when there are no subconcepts. Otherwise it keeps only those
            // subconcept sources whose OwnerContract equals the concept being deleted, and ToArray
            // lets Length and AddRange reuse one enumeration.
            var propertySourcesOfSubconcept = concept.AllSubConcepts.Any()
                                                  ? concept.AllSubConcepts.SelectMany(processingConcept => processingConcept
                                                                                                        .AllPropertySources.Where(source => Equals(source.OwnerContract, concept))).ToArray()
                                                  : null;

            // When subconcepts exist but none carries a matching source, the array is empty, so
            // Count is set to 0 rather than left untouched.
            if (propertySourcesOfSubconcept != null)
            {
                if (result.Options.HasFlag(StatisticOptions.Count))
                    result[ConceptDeleteStatisticItem.PropertiesThatChildConceptsWillLose].Count = propertySourcesOfSubconcept.Length;

                if (result.Options.HasFlag(StatisticOptions.Objects))
                    result[ConceptDeleteStatisticItem.PropertiesThatChildConceptsWillLose]
                       .AddRange(propertySourcesOfSubconcept);
            }

            // Keeps only the sources this concept defines itself and drops those inherited from
            // its super concepts.
            var conceptPropertySources = concept.AllPropertySources.Where(source => Equals(source.OwnerContract, concept)).ToArray();

            // The elements item is filled only if the concept owns at least one property source; a
            // concept with none leaves it untouched.
            if (conceptPropertySources.Length > 0)
            {
                // Distinct makes an element that realizes several of these concepts count once.
                // For example, an element that realizes both the concept and one subconcept adds
                // 1, not 2.
                var usingElements = concept.SelfAndAllSubConcepts
                                           .SelectMany(concept1 => concept1.ContractRealizer)
                                           .Distinct()
                                           .ToArray();

                if (result.Options.HasFlag(StatisticOptions.Count))
                    result[ConceptDeleteStatisticItem.ElementsWillLoseProperty].Count = usingElements.Length;

                if (result.Options.HasFlag(StatisticOptions.Objects))
                    result[ConceptDeleteStatisticItem.ElementsWillLoseProperty].AddRange(usingElements);
            }

            return result;
        }
    }
}
