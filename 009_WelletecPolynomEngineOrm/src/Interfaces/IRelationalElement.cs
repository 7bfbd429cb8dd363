/*
 * Base contract for schema objects such as tables, views, keys and indexes: a name in several
 * forms, a system flag, and the SQL text to create, alter or drop the object.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IRelationalElement
	{
		IDriver Driver { get; }

		IDialect Dialect { get; }

		string FormatName { get; }
		string Name { get; }
		string FullName { get; }

		bool IsSystem { get; set; }

		string ToCommandText();
		string ToAlterText();
		string ToCreateText();
		string ToDropText();
	}
}
