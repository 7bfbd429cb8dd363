/*
 * Bit flags that select which deletion statistics to collect, combined with bitwise OR.
 */
#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.Statistic
{
	[System.Flags]
	public enum PropertyDefinitionDeleteStatisticOptions : uint
	{
		None                   = 0x0000,
		PropertyValueOwnersNotLinked = 0x0001,
		PropertyValueOwnersLinked = 0x00002,
		Concepts               = 0x00004,
		/// <summary>
		/// All is 0x1 | 0x2 | 0x4 = 7, so any new flag must also be added here.
		/// </summary>
		All                    = 
		PropertyValueOwnersNotLinked
		| PropertyValueOwnersLinked
		| Concepts
	}
}
#pragma warning restore 1591
