/*
 * Described enum item and value for double. The value is also IComparable and redeclares Item with
 * the double item type.
 */
using System;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.Double
{
	public interface IEnumDoubleItem : IEnumWithDescriptionItem
	{
		double Value { get; }

	}


	public interface IEnumDoubleValue : IEnumWithDescriptionValue, IAbstractValue, IComparable
	{
		IEnumDoubleItem Item { get; }

	}
}
