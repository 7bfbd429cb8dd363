/*
 * Base for described enum values: each item carries a Description string, and each value exposes
 * one item.
 */
namespace Welletec.Polynom.Common.Values.EnumWithDescription
{
	public interface IEnumWithDescriptionItem
	{
		string Description { get; }

	}

	public interface IEnumWithDescriptionValue : IAbstractValue
	{
		IEnumWithDescriptionItem Item { get; }

	}
}
