/*
 * The join kinds; each carries a Description attribute with its SQL keyword.
 */
using System.ComponentModel;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	// ReSharper disable once TypeSynonymClash
	public enum JoinType
	{
		[Description("INNER")]
		Inner,

		[Description("LEFT")]
		Left,

		[Description("RIGHT")]
		Right,

		[Description("FULL")]
		Full
	}
}
