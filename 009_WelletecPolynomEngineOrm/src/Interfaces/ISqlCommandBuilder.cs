/*
 * Root contract shared by the SQL builders: a driver, a dialect, and ToCommandText to render the
 * SQL.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlCommandBuilder
	{
		IDriver Driver { get; }

		IDialect Dialect { get; }

		string ToCommandText();
	}
}
