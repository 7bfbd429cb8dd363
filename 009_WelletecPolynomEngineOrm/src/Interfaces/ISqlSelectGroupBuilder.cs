/*
 * A select built from two select builders combined by a SelectGroupType, and usable anywhere a
 * select builder is.
 */
using Welletec.Polynom.Engine.Orm.Enums;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlSelectGroupBuilder : ISqlSelectBuilder
	   , ISqlCommandBuilder
	{
		SelectGroupType SelectType { get; }
		ISqlSelectBuilder LeftSelectBuilder { get; }
		ISqlSelectBuilder RightSelectBuilder { get; }
	}
}
