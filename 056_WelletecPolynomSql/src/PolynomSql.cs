/*
 * Wraps a database's tools and an in-memory schema model so that tables, columns, indexes and
 * views are changed in the database and kept in step in the model. Lookups check the cached schema
 * first and, on a miss, ask the database and load the object into the schema. Creation is split
 * into a Begin step that builds the model object and an End step that issues the change to the
 * database, so callers add columns or index columns in between. Data work goes through
 * transactions, each of which opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.StorageService.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSql: IPolynomSql
	{
		private readonly IDatabaseTools _databaseTools;
		private readonly IDatabase _database;
		private readonly ISchema _schema;

		/// <summary>
		/// Tests the connection first, then builds the database object for the configured driver
		/// and a schema model named by the configured schema name.
		/// </summary>
		public PolynomSql(IDatabaseService databaseService)
		{
			_databaseTools = databaseService.GetDatabaseTools();
			_databaseTools.TestConnection();
			_database = DatabaseFactory.Create(_databaseTools.Driver);
			_schema = _database.CreateSchema(_databaseTools.SchemaName);
		}

		private bool IsTableExists(string tableName)
		{
			return _databaseTools.IsExistsTable(tableName);
		}

		public bool TryGetTable(string tableName, out ITable? table)
		{
			if (_schema.TryGetTable(tableName, out table))
				return true;

			// The table exists in the database but not in the model, so it is added to the schema
			// and its definition is filled from the database.
			if (IsTableExists(tableName))
			{
				table = _schema.CreateTable(tableName);
				_databaseTools.GetTableInfo(table);
				return true;
			}
			table = null;
			return false;
		}

		public ITable BeginCreateTable(string tableName)
		{
			return _schema.CreateTable(tableName);
		}

		public void EndCreateTable(ITable table)
		{
			_databaseTools.CreateTable(table);
		}

		public void RenameTable(ITable table, string tableName)
		{
			// The database call reads table.Name before the schema model is renamed.
			_databaseTools.RenameTable(table.Name, tableName, _schema.Name);
			_schema.RenameTable(table, tableName);
		}

		public void DropTable(ITable table)
		{
			_databaseTools.DropTable(table);
			_schema.DropTable(table);
		}

		/// <summary>
		/// Rebuilds the table with its columns in the order of newColumns. A TMP_-prefixed copy is
		/// created, rows are copied in batches, indexes and the primary key are moved to the copy,
		/// the original is dropped, and the copy takes the original's name.
		/// </summary>
		public void ReorderTableColumns(ITable table, IReadOnlyList<IColumn> newColumns)
		{
			// newColumns must hold exactly the table's columns. For a table [A, B, C], the list
			// [C, A, B] passes, but [A, A, B] throws because Except leaves C.
			if (table.Columns.Count != newColumns.Count || table.Columns.Except(newColumns).Any())
				throw new ArgumentException(@"newColumns");
			if (table.Columns.SequenceEqual(newColumns))
				return;

			var tmpTableName = "TMP_" + table.Name;

			var tmpTable = BeginCreateTable(tmpTableName);
			foreach (var column in newColumns)
				tmpTable.CreateColumn(column.Name, column.Type, column.Nullable, column.Length);
			EndCreateTable(tmpTable);

			// The outer transaction reads the source table. Each batch is written in its own
			// transaction, so batches that have committed stay written if a later batch fails.
			using (var pst = BeginTransaction())
			using (var psd = pst.CreateSqlSelect(table.CreateSelectCommand().ToCommandText()))
			{
				try
				{
					using (var psr = psd.Select())
					{
						var stop = false;
						while (!stop)
						{
							using (var tst = BeginTransaction())
							{
								var pi = tst.CreateSqlInsert(tmpTable);
								var list = new List<IReadOnlyList<object>>();
								try
								{
									// Reads up to 10000 rows per batch. When the reader runs out,
									// stop ends the outer loop after this batch is inserted, so
									// the last batch, which may be empty, still goes to Insert.
									for (var j = 0; j < 10000; j++)
								{
									if (!psr.Read())
									{
										stop = true;
										break;
									}
									var row = new object[newColumns.Count];
									for (var i = 0; i < newColumns.Count; i++)
									{
										var column = newColumns[i];
										// Values are read by name, so each row is built in
										// newColumns order.
										row[i] = psr[column.Name];
									}
									list.Add(row);
								}
									pi.Insert(list);
									tst.Commit();
								}
								catch (Exception)
								{
									tst.Rollback();
									throw;
								}
							}
						}
					}
				}
				finally
				{
					pst.Commit();
				}

				// ToList copies the index list because DropIndex removes entries from
				// table.Indexes inside this loop.
				foreach (var index in table.Indexes.ToList())
				{
					var ni = BeginCreateIndex(tmpTable, index.Name, index.IsUnique);
					foreach (var column in index.Columns)
						ni.Columns.Add(column);
					// The old index is dropped before the new one is created, so two indexes with
					// the same name never exist at once.
					DropIndex(index);
					EndCreateIndex(ni);
				}

				// The primary key is added to the copy only after the original table is gone, and
				// the rename runs last.
				DropTable(table);
				if (table.PrimaryKey != null)
				{
					CreatePrimaryKey(tmpTable, table.PrimaryKey.Name, table.PrimaryKey.Columns);
				}

				RenameTable(tmpTable, table.Name);
			}
		}

		public void CreatePrimaryKey(ITable table, string pkName, IReadOnlyCollection<IColumn> columns)
		{
			var pk = table.CreatePrimaryKey(pkName);
			pk.AddColumns(columns);
			_databaseTools.CreatePrimaryKey(pk);
		}

		public bool TryGetColumn(ITable table, string columnName, out IColumn? column)
		{
			column = table.Columns.FirstOrDefault(t => t.Name == columnName);
			return column != null;
		}

		public void CreateColumn(IColumn column)
		{
			// A non-nullable column without a default gets a type-based one: Int32 gets 0 and
			// String gets an empty string.
			if (!column.Nullable && column.DefaultValue == null)
				column.DefaultValue = GetDefaultValue(column.Type);
			_databaseTools.CreateColumn(column);
		}

		public void DropColumn(IColumn column)
		{
			var tableName = column.Table.Name;
			_databaseTools.DropColumn(column);
			// The model is updated only if the table is in the cached schema.
			if (_schema.TryGetTable(tableName, out var table))
				table.Columns.Remove(column);
		}

		public bool TryGetIndex(ITable table, string indexName, out IIndex? index)
		{
			index = table.Indexes.FirstOrDefault(t => t.Name == indexName);
			return index != null;
		}

		public IIndex BeginCreateIndex(ITable table, string indexName, bool isUnique)
		{
			var index = table.CreateIndex(indexName);
			index.IsUnique = isUnique;
			return index;
		}

		public void EndCreateIndex(IIndex index)
		{
			_databaseTools.CreateIndex(index);
		}

		public void DropIndex(IIndex index)
		{
			_databaseTools.DropIndex(index);
			index.Table.Indexes.Remove(index);
		}

		public void RenameIndex(IIndex index, string indexName)
		{
			_databaseTools.RenameIndex(index, indexName, _schema.Name);
			index.Rename(indexName);
		}

		public bool TryGetView(string viewName, out IView? view)
		{
			if (_schema.TryGetView(viewName, out view))
				return true;
			// The view exists only in the database, so it is cached together with the select text
			// that the database returned.
			if (_databaseTools.IsExistsView(viewName, out var selectSql))
			{
				view = _schema.CreateView(viewName);
				view.SetSelectSql(selectSql);
				return true;
			}
			view = null;
			return false;
		}

		public IView BeginCreateView(string viewName)
		{
			return _schema.CreateView(viewName);
		}

		public void EndCreateView(IView view)
		{
			_databaseTools.CreateView(view);
		}

		public void DropView(IView view)
		{
			_databaseTools.DropView(view);
			_schema.DropView(view);
		}

		public IPolynomSqlTransaction BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
		{
			return new PolynomSqlTransaction(_database, _databaseTools.Driver, isolationLevel);
		}

		/// <summary>
		/// Maps a DbType to the value used for a non-nullable column that has no value. Types that
		/// break out of the switch, such as AnsiString or Time, throw just like unknown values.
		/// </summary>
		public static object GetDefaultValue(DbType type)
		{
			switch (type)
			{
				case DbType.AnsiStringFixedLength: break;
				case DbType.AnsiString: break;
				case DbType.Binary:
					return Array.Empty<byte>();
				case DbType.Byte: break;
				case DbType.Boolean:
					return false;
				case DbType.Currency: break;
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2:
					return DateTime.MinValue;
				case DbType.DateTimeOffset: break;
				case DbType.Decimal:
					return 0;
				case DbType.Double:
					return 0.0;
				case DbType.Guid:
					return Guid.Empty;
				case DbType.Int16:
					return (short)0;
				case DbType.Int32:
					return 0;
				case DbType.Int64:
					return 0L;
				case DbType.Object: break;
				case DbType.SByte: break;
				case DbType.Single: break;
				case DbType.String:
					return string.Empty;
				case DbType.StringFixedLength: break;
				case DbType.Time: break;
				case DbType.UInt16:
					return (ushort)0;
				case DbType.UInt32:
					return 0;
				case DbType.UInt64:
					return 0UL;
				case DbType.VarNumeric: break;
				case DbType.Xml: break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
			throw new ArgumentOutOfRangeException(nameof(type), type, null);
		}
	}
}
