/*
 * Builds the deletion statistic for a concept property source. The lists are filled only when the
 * result's options are non-zero and the property source has a definition but neither a link
 * definition end nor a linked source. The extra options then select which lists are filled: the
 * elements that own values of the property, and the other concepts that carry the property through
 * inheritance or customization.
 */
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing
{
    /// <summary>
    /// Статистика источника значения свойства понятия.
    /// </summary>
    public static class ConceptPropertySourceStatisticExtensions
    {
        /// <summary>
        /// Получить статистику удаления источника значения свойства понятия.
        /// </summary>
        /// <param name="options">Способ составления статистики.</param>
        /// <param name="optionsEx">Статистические параметры.</param>
        /// <param name="conceptPropertySource">Источник значения свойства понятия.</param>
        /// <param name="registry">Регистратор сущностей для свойств.</param>
        /// <returns>Возвращает статистику удаления.</returns>
        public static ConceptPropertySourceDeleteStatistic GetStatistic(this IConceptPropertySource conceptPropertySource, StatisticOptions options,
            ConceptPropertySourceDeleteStatisticOptions optionsEx, IPropertiesModelRegistry registry)
        {
            var result = new ConceptPropertySourceDeleteStatistic(conceptPropertySource, options, optionsEx, registry);

            // Zero options leaves the statistic empty but still returns it.
            if (result.Options != 0)
            {
                if (conceptPropertySource.PropertySource.Definition != null && conceptPropertySource.PropertySource.LinkDefinitionEnd == null
                    && conceptPropertySource.PropertySource.LinkedConceptPropertySource == null)
                {
                    if (result.OptionsEx.HasFlag(ConceptPropertySourceDeleteStatisticOptions.PropertyValueOwners))
                    {
                        // The set removes duplicate owners before they are added to the statistic.
                        var elementsWillLoseProperty = new HashSet<object>(conceptPropertySource.GetPropertyValueOwners(ContractPropertySourceProperties.All));
                        result[ConceptPropertySourceDeleteStatisticItem.ElementsWillLoseProperty].AddRange(elementsWillLoseProperty);
                    }

                    if (result.OptionsEx.HasFlag(ConceptPropertySourceDeleteStatisticOptions.Concepts))
                    {
                        // The list returned by GetInheritors is extended in place to include the
                        // source itself.
                        var conceptPropertySources = conceptPropertySource.GetInheritors();
                        conceptPropertySources.Add(conceptPropertySource);
                        // The Select is deferred, so it is only evaluated in the Union below,
                        // after the list is complete.
                        var concepts = conceptPropertySources.Select(item => item.Concept);
                        var conceptWillLoseProperty = new List<IConcept>();
                        foreach (var item in conceptPropertySources)
                        {
                            foreach (var propertySource in item.InPropertySources)
                            {
                                // Collects the concepts customized by each incoming property
                                // source; OfType drops any items that are not IConcept.
                                conceptWillLoseProperty.AddRange(propertySource.CustomizedConcept.OfType<IConcept>());
                            }
                        }

                        // Union removes duplicates, and the source's own concept is excluded. For
                        // example, with source concept A, inheritors on B and C, and an incoming
                        // source customizing C and D, the result is B, C, D.
                        var elementsContainsProperty = concepts.Union(conceptWillLoseProperty).Where(item => item != conceptPropertySource.Concept);
                        result[ConceptPropertySourceDeleteStatisticItem.ConceptsContainsThis].AddRange(elementsContainsProperty);
                    }
                }
            }

            return result;
        }
    }
}
