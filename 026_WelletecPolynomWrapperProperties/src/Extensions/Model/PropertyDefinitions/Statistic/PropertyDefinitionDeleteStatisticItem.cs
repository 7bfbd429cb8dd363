/*
 * Lists three statistic items for property definition deletion as plain uint values 0, 1 and 2;
 * this is not a flags set.
 */
#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.Statistic
{
	public enum PropertyDefinitionDeleteStatisticItem : uint
	{
		ElementsWillLoseNotLinkedProperty = 0x0000,
		ElementsWillLoseLinkedProperty = 0x00001,
        ConceptsContainsThis = 0x00002
	}
}
#pragma warning restore 1591
