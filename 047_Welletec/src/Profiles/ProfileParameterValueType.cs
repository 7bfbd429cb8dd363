/*
 * Lists the value types a profile parameter can hold, each with an explicit number, a display-name
 * resource key and a symbol character.
 */
using System;

namespace Welletec.Profiles
{
	/// <summary>
	/// Int and Long carry the same Symbol argument.
	/// </summary>
	public enum ProfileParameterValueType
	{
		[DisplayName(typeof(Resources), "ValueType_Integer")]
		[Symbol('\uEBA6')]
		Int = 0,

		[DisplayName(typeof(Resources), "ValueType_Long")]
		[Symbol('\uEBA6')]
		Long = 1,

		[DisplayName(typeof(Resources), "ValueType_Double")]
		[Symbol('\uEBA7')]
		Double = 2,

		[DisplayName(typeof(Resources), "ValueType_String")]
		[Symbol('\uE320')]
		String = 3,

		[DisplayName(typeof(Resources), "ValueType_Binary")]
		[Symbol('\uEBA8')]
		Binary = 4,

	}

}
