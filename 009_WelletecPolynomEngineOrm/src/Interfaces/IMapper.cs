/*
 * Brings together a driver, database, schema, database tools and a StorageBuilder, with Open and
 * Close. Its table-level data operations update one column by key value, delete records by Guid
 * inside a caller's transaction scope, and clear a table.
 */
using Welletec.Polynom.Engine.Orm.DbContext;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IMapper
	{
		IDriver Driver { get; }
		IDatabase Database { get; }
		ISchema Schema { get; }
		IDatabaseTools DatabaseTools { get; }

		StorageBuilder StorageBuilder { get; }

		void UpdateValue(string tableName, string keyColumnName, string updateColumnName, object keyValue, object value);
		void DeleteRecord(ITransactionScope scope, string tableName, IList<Guid> identifiers);
		void Clear(string tableName);
		Exception ExceptionHandler(Exception ex);
		void Open();
		void Close();
	}
}
