/*
 * Builds the delete statistic for a property definition by collecting, for each requested flag,
 * the owners and the contract property sources that reference it. With options set to None it
 * returns the statistic with nothing collected. Owner sets are deduplicated in a HashSet before
 * they are added, so an owner reached through several sources, or through the catalog, is counted
 * once.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.Statistic;

public static class PropertyDefinitionStatisticExtensions
{
    public static PropertyDefinitionDeleteStatistic GetStatistic(this IPropertyDefinition propertyDefinition,
        IPropertiesModelRegistry registry, StatisticOptions options, 
        PropertyDefinitionDeleteStatisticOptions optionsEx, IObjectIdGenerator objectIdGenerator)
    {
        PropertyDefinitionDeleteStatistic result = new(propertyDefinition, options, optionsEx, objectIdGenerator, registry.CommonModelRegistry);

        if (result.Options != StatisticOptions.None)
        {
            // Objects asks for the sources themselves and Count asks for their number; both flags
            // may be set at once.
            bool includeSubConceptProperties = result.Options.HasFlag(StatisticOptions.Objects);
            bool countConceptProperties = result.Options.HasFlag(StatisticOptions.Count); 

            // The sequence is enumerated again by each section below that uses it.
            var cpSources = registry.ContractsPackageRegistry.GetContractPropertySources(propertyDefinition);
        
            // Not-linked owners are those holding default or explicit values from a concept
            // source, plus owners that the ownership registry reports as assigned for this
            // definition under the registry's own concept.
            if (result.OptionsEx.HasFlag(PropertyDefinitionDeleteStatisticOptions.PropertyValueOwnersNotLinked))
            {
                HashSet<IPropertyOwner> owners = new();
                foreach (var conceptPropertySource in 
                         cpSources.OfType<Concepts.Customizing.IConceptPropertySource>())
                {
                    foreach (var owner in ((IContractPropertySource)conceptPropertySource).GetPropertyValueOwners(
                                 ContractPropertySourceProperties.DefaultValues | 
                                 ContractPropertySourceProperties.ExplicitValues))
                    {
                        owners.Add(owner);
                    }
                }
                var @catalog = registry.ConceptsPackageRegistry.OwnConcept;
                foreach (var owner in registry.OwnershipPackageRegistry.GetAssignedPropertyValueOwners(@catalog, propertyDefinition))
                {
                    owners.Add(owner);
                }
                result[PropertyDefinitionDeleteStatisticItem.ElementsWillLoseNotLinkedProperty].AddRange(owners);
            }

            // Linked owners come only from the linked values of concept sources; no catalog lookup
            // is made here.
            if (result.OptionsEx.HasFlag(PropertyDefinitionDeleteStatisticOptions.PropertyValueOwnersLinked))
            {
                HashSet<IPropertyOwner> owners = new();
                foreach (var conceptPropertySource in 
                         cpSources.OfType<Concepts.Customizing.IConceptPropertySource>())
                {
                    foreach (var owner in ((IContractPropertySource)conceptPropertySource).GetPropertyValueOwners(
                                 ContractPropertySourceProperties.LinkedValues))
                    {
                        owners.Add(owner);
                    }
                }
                result[PropertyDefinitionDeleteStatisticItem.ElementsWillLoseLinkedProperty].AddRange(owners);
    
            }

            // Unlike the owner sections, this uses every contract property source, not only
            // concept ones; for example, with Objects and Count set and three sources, the item
            // lists all three and has Count 3.
            if (result.OptionsEx.HasFlag(PropertyDefinitionDeleteStatisticOptions.Concepts))
            {
                if (includeSubConceptProperties)
                {
                    result[PropertyDefinitionDeleteStatisticItem.ConceptsContainsThis].AddRange(cpSources);
                }
                if (countConceptProperties)
                {
                    result[PropertyDefinitionDeleteStatisticItem.ConceptsContainsThis].Count = cpSources.Count();
                }
            }
        }
        return result;
    }
}
