/*
 * Describes what deleting a property definition would affect, with one statistic item each for
 * elements losing a not-linked property, elements losing a linked property, and concepts that
 * contain the definition.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.Statistic;

public class PropertyDefinitionDeleteStatistic : CustomStatistic
{
    public PropertyDefinitionDeleteStatistic(IPropertyDefinition propertyDefinition, StatisticOptions options, PropertyDefinitionDeleteStatisticOptions optionsEx, IObjectIdGenerator objectIdGenerator, ICommonModelRegistry commonModelRegistry) : base(propertyDefinition, options, objectIdGenerator, commonModelRegistry)
    {
        OptionsEx = optionsEx;
    }
    /// <summary>
    /// Extra flags choosing which of the three items the extension method fills.
    /// </summary>
    public PropertyDefinitionDeleteStatisticOptions OptionsEx { get; private set; }

    /// <summary>
    /// Indexes items by the enum, cast to the same int key that DefineItems registers.
    /// </summary>
    public IStatisticItem this[PropertyDefinitionDeleteStatisticItem item] => this[(int)item];

    public override void DefineItems()
    {
        AddItem((int)PropertyDefinitionDeleteStatisticItem.ElementsWillLoseNotLinkedProperty, 
            StringResources.PropertyDefinitionPropertyObjects);
        AddItem((int)PropertyDefinitionDeleteStatisticItem.ElementsWillLoseLinkedProperty, 
            StringResources.PropertyDefinitionLinkPropertyObjects);
        AddItem((int)PropertyDefinitionDeleteStatisticItem.ConceptsContainsThis, StringResources.PropertyDefinitionPropertyConcept);
    }
}
