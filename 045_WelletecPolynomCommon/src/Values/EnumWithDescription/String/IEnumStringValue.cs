/*
 * Described enum item and value for string. The value redeclares Item with the string item type.
 */
using System;

namespace Welletec.Polynom.Common.Values.EnumWithDescription.String
{
	public interface IEnumStringItem : IEnumWithDescriptionItem
	{
		string Value { get; }

	}

	public interface IEnumStringValue : IEnumWithDescriptionValue, IAbstractValue
	{
		IEnumStringItem Item { get; }

	}
}
