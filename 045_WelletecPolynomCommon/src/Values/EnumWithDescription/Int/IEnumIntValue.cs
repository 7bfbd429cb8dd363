/*
 * Described enum item and value for int. The value is comparable and redeclares Item with the int
 * item type.
 */
using System;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.Int
{
	public interface IEnumIntItem : IEnumWithDescriptionItem
	{
		int Value { get; }

	}

	public interface IEnumIntValue : IEnumWithDescriptionValue, IAbstractValue, IComparable
	{
		IEnumIntItem Item { get; }

	}
}
