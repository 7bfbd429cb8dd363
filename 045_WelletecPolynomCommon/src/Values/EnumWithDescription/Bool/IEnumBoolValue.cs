/*
 * Described enum item and value for bool. The value redeclares Item with the bool item type,
 * hiding the base member.
 */
namespace Welletec.Polynom.Common.Values.EnumWithDescription.Bool
{
	public interface IEnumBoolItem : IEnumWithDescriptionItem
	{
		bool Value { get; }

	}

	public interface IEnumBoolValue : IEnumWithDescriptionValue, IAbstractValue
	{
		IEnumBoolItem Item { get; }

	}
}
